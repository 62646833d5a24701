namespace Jalmetra.Steam.Sdk.Ids
{
    /// <summary>
    /// The client's 32-bit user handle; it crosses the native boundary as the plain number, and 0
    /// means no user.
    /// </summary>
    public readonly record struct SteamUserId(int Value)
    {
        public static explicit operator SteamUserId(int value) => new(value);
    }
}
