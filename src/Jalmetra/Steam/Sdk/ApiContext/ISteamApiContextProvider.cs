namespace Jalmetra.Steam.Sdk.ApiContext
{
    /// <summary>
    /// Hands out the context of the running client; valid only after the SDK is initialized.
    /// </summary>
    public interface ISteamApiContextProvider
    {
        ISteamApiContext Get();
    }
}
