using System.Threading;
using System.Threading.Tasks;
using Jalmetra.Steam.Sdk.Callbacks.Response;

namespace Jalmetra.Steam.Sdk;

/// <summary>
/// What a caller resolves after AddSteamSdk. Initialize must complete before any other member but
/// IsInitialized and SteamIsRunning is called.
/// </summary>
public interface ISteamSdk
{
    bool IsInitialized { get; }
    bool SteamIsRunning { get; }

    void Initialize();
    string GetPersonaName();

    /// <summary>
    /// The app's install folder, or null when the app is not installed.
    /// </summary>
    string GetGameFolder(int appId);

    /// <summary>
    /// Completes when the ticket's callback arrives through the dispatch loop.
    /// </summary>
    Task<GetTicketForWebApiResponse> GetAuthTicketForWebApiAsync(string identity, CancellationToken cancellationToken);

    /// <summary>
    /// Completes with the ticket bytes when the request's call result arrives; any result other
    /// than OK throws.
    /// </summary>
    Task<byte[]> GetEncryptedAuthSessionTicketAsync(string identity, CancellationToken cancellationToken);

    string GetCurrentGameLanguage();
    bool MarkContentCorrupt(bool missingFilesOnly);
}
