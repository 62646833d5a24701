namespace Jalmetra.Steam.Sdk.SteamEnums
{
    /// <summary>
    /// The result code carried by callbacks and call results.
    /// </summary>
    public enum Result
    {
        OK = 1,
        InvalidParam = 8,
    }
}
