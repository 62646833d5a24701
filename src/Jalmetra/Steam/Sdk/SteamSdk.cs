/*
 * Wraps native Steam API calls behind ISteamSdk. Initialize must run first: it requires the
 * SteamAppId environment variable, initialises the native library with a NUL-separated interface
 * version list, obtains the API context and starts the callback dispatch loop. The query methods
 * fail until Initialize has succeeded. The async methods register a one-shot Callback with the
 * dispatcher and then issue the native request. ContinueWithGetResult then obtains the delivered
 * result and disposes the Callback.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Jalmetra.Steam.Sdk.ApiContext;
using Jalmetra.Steam.Sdk.Callbacks;
using Jalmetra.Steam.Sdk.Callbacks.Response;
using Jalmetra.Steam.Sdk.Ids;
using Jalmetra.Steam.Sdk.PInvoke.Call;

namespace Jalmetra.Steam.Sdk;

internal class SteamSdk : ISteamSdk
{
    private readonly ICallbackDispatchingService _callbackDispatchingService;
    private readonly ISteamApiContextProvider _steamApiContextProvider;
    private ISteamApiContext _steamApiContext;

    public bool IsInitialized { get; private set; }
    /// <summary>
    /// Asks the native library on every read and does not depend on Initialize.
    /// </summary>
    public bool SteamIsRunning => SteamApi.IsSteamRunning();

    public SteamSdk(
        ICallbackDispatchingService callbackDispatchingService,
        ISteamApiContextProvider steamApiContextProvider
    )
    {
        _callbackDispatchingService = callbackDispatchingService;
        _steamApiContextProvider = steamApiContextProvider;
    }

    public void Initialize()
    {
        // Check that SteamAppId exists in environment if not throw because unhandled exception in dll may crash game.
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("SteamAppId")))
            throw new ArgumentException("SteamAppId not found in environment variables!");

        // Initialize the steam api dll.
        using var verString = new Helper.UTF8StringHandle(CreateInternalCheckInterfaceVersions().ToString());
        // Native init writes its error text here. The text is read into a string before the buffer
        // is freed, and it is thrown only when the result is not Ok.
        var errMsg = Marshal.AllocHGlobal(1024); // Allocate 1024 bytes.
        var initResult = SteamApi.SteamInternal_Init(verString, errMsg);
        string errMsgAsStr = Helper.PtrToStringUTF8(errMsg);
        Marshal.FreeHGlobal(errMsg);
        if (initResult != SteamEnums.SteamApiInitResult.Ok)
            throw new Exception(errMsgAsStr);
        
        // Initialize a managed steam api context from global SteamApi pointers.
        _steamApiContext = _steamApiContextProvider.Get();
        
        // Initialize the callback dispatch system.
        _callbackDispatchingService.StartLoop();

        // Set last, so any throw above leaves the SDK reporting itself uninitialised.
        IsInitialized = true;
    }
    
    public string GetPersonaName()
    {
        ThrowIsNotInitialized();

        return Helper.PtrToStringUTF8(SteamFriends.GetPersonaName(_steamApiContext.SteamFriends));
    }

    public string GetGameFolder(int appId)
    {
        ThrowIsNotInitialized();
        
        var ptr = Marshal.AllocHGlobal(2048);
        try
        {
            // A returned size of zero is treated as failure and yields null rather than an empty
            // string. A negative appId wraps to a large uint in the cast.
            var nameSize = SteamApi.GetAppInstallDir(_steamApiContext.SteamApps, new AppId((uint)appId), ptr, 2048);
            return nameSize != 0
                ? Helper.PtrToStringUTF8(ptr)
                : null;
        }
        finally
        {
            Marshal.FreeHGlobal(ptr);
        }
    }

    public Task<GetTicketForWebApiResponse> GetAuthTicketForWebApiAsync(string identity, CancellationToken cancellationToken)
    {
        return Task.Run(() =>
            {
                ThrowIsNotInitialized();

                // Registered before the request is sent. The dispatcher serves only handlers that
                // are present when the response arrives, so registering later could lose it.
                var tcs = new Callback<GetTicketForWebApiResponse>();
                _callbackDispatchingService.Register(tcs);

                using var identityHandle = new Helper.UTF8StringHandle(identity);
                SteamUser.GetAuthTicketForWebApi(_steamApiContext.SteamUser, identityHandle);

                return tcs;
            })
            .ContinueWithGetResult(cancellationToken);
    }

    public async Task<byte[]> GetEncryptedAuthSessionTicketAsync(string identity, CancellationToken cancellationToken)
    {
        var response = await Task.Run(() =>
            {
                ThrowIsNotInitialized();

                var tcs = new Callback<EncryptedAppTicketResponse>();
                _callbackDispatchingService.Register(tcs);
                
                // ASCII encoding turns any non-ASCII character into '?', and the bytes are passed
                // to the native call with their length.
                var identityBytes = Encoding.ASCII.GetBytes(identity);
                SteamUser.RequestEncryptedAppTicket(_steamApiContext.SteamUser, identityBytes, identityBytes.Length);
                return tcs;
            })
            .ContinueWithGetResult(cancellationToken);

        // The callback only signals completion; a non-OK result means there is no ticket to fetch.
        if (response.Result != SteamEnums.Result.OK)
            throw new Exception($"Failed to get steam encrypted token. Result: {response.Result}");
        
        // Hard coded 4096 max size of encrypted app ticket.
        var buf = new byte[4096];
        // The ticket itself is copied out by a separate call after the callback. bytesReceived is
        // how much of the 4096-byte buffer it filled, and the array is trimmed to that size.
        SteamUser.GetEncryptedAppTicket(_steamApiContext.SteamUser, buf, buf.Length, out var bytesReceived);

        Array.Resize(ref buf, bytesReceived);

        return buf;
    }

    public string GetCurrentGameLanguage()
    {
        ThrowIsNotInitialized();

        return Helper.PtrToStringUTF8(SteamApi.GetCurrentGameLanguage(_steamApiContext.SteamApps));
    }
    
    private void ThrowIsNotInitialized()
    {
        // Guards every SDK call; a failed or skipped Initialize leaves these unset.
        if (!IsInitialized || _steamApiContext == null)
            throw new Exception("Steam SDK is not initialized!");
    }

    /// <summary>
    /// Each interface version name is followed by a NUL, giving the packed list that is passed to
    /// SteamInternal_Init.
    /// </summary>
    private static StringBuilder CreateInternalCheckInterfaceVersions()
    {
        return new StringBuilder()
            .Append("SteamUtils010").Append('\0')
            .Append("SteamNetworkingUtils004").Append('\0')
            .Append("STEAMAPPS_INTERFACE_VERSION008").Append('\0')
            .Append("SteamFriends017").Append('\0')
            .Append("SteamMatchGameSearch001").Append('\0')
            .Append("STEAMHTMLSURFACE_INTERFACE_VERSION_005").Append('\0')
            .Append("STEAMHTTP_INTERFACE_VERSION003").Append('\0')
            .Append("SteamInput006").Append('\0')
            .Append("STEAMINVENTORY_INTERFACE_V003").Append('\0')
            .Append("SteamMatchMakingServers002").Append('\0')
            .Append("SteamMatchMaking009").Append('\0')
            .Append("STEAMMUSICREMOTE_INTERFACE_VERSION001").Append('\0')
            .Append("STEAMMUSIC_INTERFACE_VERSION001").Append('\0')
            .Append("SteamNetworkingMessages002").Append('\0')
            .Append("SteamNetworkingSockets012").Append('\0')
            .Append("SteamNetworking006").Append('\0')
            .Append("STEAMPARENTALSETTINGS_INTERFACE_VERSION001").Append('\0')
            .Append("SteamParties002").Append('\0')
            .Append("STEAMREMOTEPLAY_INTERFACE_VERSION002").Append('\0')
            .Append("STEAMREMOTESTORAGE_INTERFACE_VERSION016").Append('\0')
            .Append("STEAMSCREENSHOTS_INTERFACE_VERSION003").Append('\0')
            .Append("STEAMUGC_INTERFACE_VERSION020").Append('\0')
            .Append("STEAMUSERSTATS_INTERFACE_VERSION013").Append('\0')
            .Append("SteamUser023").Append('\0')
            .Append("STEAMVIDEO_INTERFACE_V007").Append('\0');
    }

    public bool MarkContentCorrupt(bool missingFilesOnly)
    {
        ThrowIsNotInitialized();

        return SteamApi.MarkContentCorrupt(_steamApiContext.SteamApps, missingFilesOnly);
    }
}

internal static class SteamTaskExtensions
{
    /// <summary>
    /// Runs once the Task.Run body finishes. A fault there, such as an uninitialised SDK,
    /// resurfaces through task.Result. Otherwise the registered Callback's GetResult gives the
    /// value, and the Callback is disposed even if that throws. The token can cancel the
    /// continuation only before it starts; it is not passed on to GetResult.
    /// </summary>
    public static Task<T> ContinueWithGetResult<T>(this Task<Callback<T>> task, CancellationToken cancellationToken)
        where T : ICallback
    {
        return task.ContinueWith(_ =>
            {
                var tcs = task.Result;
                try
                {
                    return tcs.GetResult();
                }
                finally
                {
                    tcs.Dispose();
                }
            }, cancellationToken, TaskContinuationOptions.None, TaskScheduler.Default
        );
    }
}
