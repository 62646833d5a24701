namespace Jalmetra.Steam.Sdk.SteamEnums
{
    /// <summary>
    /// The kind of account a local user is created as.
    /// </summary>
    public enum AccountType
    {
        Individual = 1,
    }
}
