namespace Jalmetra.Steam.Sdk.Ids
{
    /// <summary>
    /// An account's 64-bit id; it crosses the native boundary as the plain number.
    /// </summary>
    public readonly record struct SteamId(ulong Value);
}
