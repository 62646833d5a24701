namespace Jalmetra.Steam.Sdk.SteamEnums
{
    /// <summary>
    /// Callback identities that the dispatch loop handles by itself.
    /// </summary>
    public enum CallbackIdentity
    {
        /// <summary>
        /// An asynchronous call has finished; its payload names the call and the identity of its
        /// result.
        /// </summary>
        SteamAPICallCompleted = 703,
    }
}
