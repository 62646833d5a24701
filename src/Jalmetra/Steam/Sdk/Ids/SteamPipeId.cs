namespace Jalmetra.Steam.Sdk.Ids
{
    /// <summary>
    /// The client's 32-bit pipe handle; it crosses the native boundary as the plain number, and 0
    /// means no pipe.
    /// </summary>
    public readonly record struct SteamPipeId(int Value)
    {
        public static explicit operator SteamPipeId(int value) => new(value);
    }
}
