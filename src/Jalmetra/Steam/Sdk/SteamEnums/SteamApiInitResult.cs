namespace Jalmetra.Steam.Sdk.SteamEnums
{
    /// <summary>
    /// What the native init returns; any value but Ok comes with an error text.
    /// </summary>
    public enum SteamApiInitResult
    {
        Ok = 0,
        NoSteamClient = 2,
    }
}
