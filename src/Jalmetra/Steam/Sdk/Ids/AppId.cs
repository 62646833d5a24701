namespace Jalmetra.Steam.Sdk.Ids
{
    /// <summary>
    /// An application's number; it crosses the native boundary as the plain 32-bit number.
    /// </summary>
    public readonly record struct AppId(uint Value);
}
