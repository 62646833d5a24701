/*
 * Binds to the running Steam client once and holds raw native pointers to its versioned
 * interfaces. The constructor reads the current user and pipe from the global API and creates the
 * client interface. It then asks that client for each further interface by exact version name, and
 * throws on the first zero pointer, so an instance is either complete or never produced. The
 * remaining methods are thin wrappers that pass the stored client pointer, plus a UTF-8 version
 * string where one is needed, into the native client calls and return the raw result unchecked.
 */
using System;
using static Jalmetra.Steam.Sdk.Helper;
using Jalmetra.Steam.Sdk.Ids;
using Jalmetra.Steam.Sdk.PInvoke.Call;
using Jalmetra.Steam.Sdk.SteamEnums;
using SteamClientCall = Jalmetra.Steam.Sdk.PInvoke.Call.SteamClient;

namespace Jalmetra.Steam.Sdk.ApiContext
{
    /// <summary>
    /// Every pointer is read once in the constructor and exposed through a get-only property, so
    /// the values stay fixed for the object's lifetime. No method here refreshes or releases them.
    /// </summary>
    internal class SteamApiContext : ISteamApiContext
    {
        /// <summary>
        /// Pointer to the client interface itself. Every wrapper method below passes it as the
        /// first native argument, so it must be set before any of them runs.
        /// </summary>
        public IntPtr SteamClient { get; }

        /// <summary>
        /// Each interface pointer from here down is non-zero once construction finishes, because
        /// the constructor throws before returning if any lookup yields IntPtr.Zero.
        /// </summary>
        public IntPtr SteamUser { get; }
        public IntPtr SteamFriends { get; }
        public IntPtr SteamUtils { get; }
        public IntPtr SteamMatchmaking { get; }
        public IntPtr SteamUserStats { get; }
        public IntPtr SteamApps { get; }
        public IntPtr SteamMatchmakingServers { get; }
        public IntPtr SteamNetworking { get; }
        public IntPtr SteamRemoteStorage { get; }
        public IntPtr SteamScreenshots { get; }
        public IntPtr SteamGameSearch { get; }
        public IntPtr SteamHTTP { get; }
        public IntPtr SteamController { get; }
        public IntPtr SteamUGC { get; }
        public IntPtr SteamMusic { get; }
        public IntPtr SteamMusicRemote { get; }
        public IntPtr SteamHTMLSurface { get; }
        public IntPtr SteamInventory { get; }
        public IntPtr SteamVideo { get; }
        public IntPtr SteamParentalSettings { get; }
        public IntPtr SteamInput { get; }
        public IntPtr SteamParties { get; }
        public IntPtr SteamRemotePlay { get; }
        /// <summary>
        /// Unlike the interfaces above, the networking utilities, sockets, messages and timeline
        /// pointers are looked up by version name through the global API rather than through the
        /// client pointer.
        /// </summary>
        public IntPtr SteamNetworkingUtils { get; }
        public IntPtr SteamNetworkingSockets { get; }
        public IntPtr SteamNetworkingMessages { get; }
        public IntPtr SteamTimeline { get; }

        public SteamApiContext()
        {
            // User and pipe come from the global API and are reused for every user-scoped lookup
            // below. Only the pipe is checked here; the user value is passed on as received.
            SteamUserId initialSteamUser = (SteamUserId) SteamApi.GetSteamUser();
            SteamPipeId steamPipe = (SteamPipeId) SteamApi.GetSteamPipe();

            // A zero pipe means there is no usable connection. Every later lookup needs the pipe,
            // so construction stops here before any interface is requested.
            if (steamPipe == (SteamPipeId) 0)
                throw new InvalidOperationException("Failed to get Steam Pipe. Make sure Steam client is running and authenticated.");

            // The version string is marshalled to UTF-8 for the native call, and the using block
            // disposes the handle as soon as the call returns.
            using (var steamClientHandle = new UTF8StringHandle("SteamClient021"))
            {
                // Must be assigned before any GetISteam* call, since those methods read this
                // property. Assigning it inside the constructor is allowed because the property is
                // get-only.
                SteamClient = SteamApi.SteamInternal_CreateInterface(steamClientHandle);
            }

            // Without the client pointer none of the following lookups can work, so this check
            // comes before all of them.
            if (SteamClient == IntPtr.Zero)
                throw new InvalidOperationException("Failed to create Steam Client interface version SteamClient021.");

            // Each lookup below follows the same pattern: request the interface for this user and
            // pipe by its exact version name, then throw with that name if the result is
            // IntPtr.Zero. A version string must match what the installed client exports. Changing
            // one also means changing its message, or a failure will report the wrong name.
            SteamUser = GetISteamUser(initialSteamUser, steamPipe, "SteamUser023");

            if (SteamUser == IntPtr.Zero)
                throw new InvalidOperationException("Failed to get ISteamUser interface version SteamUser023.");

            SteamFriends = GetISteamFriends(initialSteamUser, steamPipe, "SteamFriends017");

            if (SteamFriends == IntPtr.Zero)
                throw new InvalidOperationException("Failed to get ISteamFriends interface version SteamFriends017.");

            // Utils is requested with the pipe only, because its wrapper takes no user argument.
            SteamUtils = GetISteamUtils(steamPipe, "SteamUtils010");

            if (SteamUtils == IntPtr.Zero)
                throw new InvalidOperationException("Failed to get ISteamUtils interface version SteamUtils010.");

            SteamMatchmaking = GetISteamMatchmaking(initialSteamUser, steamPipe, "SteamMatchMaking009");

            if (SteamMatchmaking == IntPtr.Zero)
                throw new InvalidOperationException("Failed to get ISteamMatchmaking interface version SteamMatchMaking009.");

            SteamMatchmakingServers = GetISteamMatchmakingServers(initialSteamUser, steamPipe, "SteamMatchMakingServers002");

            if (SteamMatchmakingServers == IntPtr.Zero)
                throw new InvalidOperationException("Failed to get ISteamMatchmakingServers interface version SteamMatchMakingServers002.");

            // Version names differ in casing and shape from one interface to the next, for example
            // SteamMatchMaking009 against STEAMUSERSTATS_INTERFACE_VERSION013. Each is passed
            // through unchanged, since the lookup matches the exact string.
            SteamUserStats = GetISteamUserStats(initialSteamUser, steamPipe, "STEAMUSERSTATS_INTERFACE_VERSION013");

            if (SteamUserStats == IntPtr.Zero)
                throw new InvalidOperationException("Failed to get ISteamUserStats interface version STEAMUSERSTATS_INTERFACE_VERSION013.");

            SteamApps = GetISteamApps(initialSteamUser, steamPipe, "STEAMAPPS_INTERFACE_VERSION008");

            if (SteamApps == IntPtr.Zero)
                throw new InvalidOperationException("Failed to get ISteamApps interface version STEAMAPPS_INTERFACE_VERSION008.");

            SteamNetworking = GetISteamNetworking(initialSteamUser, steamPipe, "SteamNetworking006");

            if (SteamNetworking == IntPtr.Zero)
                throw new InvalidOperationException("Failed to get ISteamNetworking interface version SteamNetworking006.");

            SteamRemoteStorage = GetISteamRemoteStorage(initialSteamUser, steamPipe, "STEAMREMOTESTORAGE_INTERFACE_VERSION016");

            if (SteamRemoteStorage == IntPtr.Zero)
                throw new InvalidOperationException("Failed to get ISteamRemoteStorage interface version STEAMREMOTESTORAGE_INTERFACE_VERSION016.");

            SteamScreenshots = GetISteamScreenshots(initialSteamUser, steamPipe, "STEAMSCREENSHOTS_INTERFACE_VERSION003");

            if (SteamScreenshots == IntPtr.Zero)
                throw new InvalidOperationException("Failed to get ISteamScreenshots interface version STEAMSCREENSHOTS_INTERFACE_VERSION003.");

            SteamGameSearch = GetISteamGameSearch(initialSteamUser, steamPipe, "SteamMatchGameSearch001");

            if (SteamGameSearch == IntPtr.Zero)
                throw new InvalidOperationException("Failed to get ISteamGameSearch interface version SteamMatchGameSearch001.");

            SteamHTTP = GetISteamHTTP(initialSteamUser, steamPipe, "STEAMHTTP_INTERFACE_VERSION003");

            if (SteamHTTP == IntPtr.Zero)
                throw new InvalidOperationException("Failed to get ISteamHTTP interface version STEAMHTTP_INTERFACE_VERSION003.");

            SteamController = GetISteamController(initialSteamUser, steamPipe, "SteamController008");

            if (SteamController == IntPtr.Zero)
                throw new InvalidOperationException("Failed to get ISteamController interface version SteamController008.");

            SteamUGC = GetISteamUGC(initialSteamUser, steamPipe, "STEAMUGC_INTERFACE_VERSION020");

            if (SteamUGC == IntPtr.Zero)
                throw new InvalidOperationException("Failed to get ISteamUGC interface version STEAMUGC_INTERFACE_VERSION020.");

            SteamMusic = GetISteamMusic(initialSteamUser, steamPipe, "STEAMMUSIC_INTERFACE_VERSION001");

            if (SteamMusic == IntPtr.Zero)
                throw new InvalidOperationException("Failed to get ISteamMusic interface version STEAMMUSIC_INTERFACE_VERSION001.");

            SteamMusicRemote = GetISteamMusicRemote(initialSteamUser, steamPipe, "STEAMMUSICREMOTE_INTERFACE_VERSION001");

            if (SteamMusicRemote == IntPtr.Zero)
                throw new InvalidOperationException("Failed to get ISteamMusicRemote interface version STEAMMUSICREMOTE_INTERFACE_VERSION001.");

            // This name has an underscore before its number, unlike its neighbours, and it is
            // passed exactly as written.
            SteamHTMLSurface = GetISteamHTMLSurface(initialSteamUser, steamPipe, "STEAMHTMLSURFACE_INTERFACE_VERSION_005");

            if (SteamHTMLSurface == IntPtr.Zero)
                throw new InvalidOperationException("Failed to get ISteamHTMLSurface interface version STEAMHTMLSURFACE_INTERFACE_VERSION_005.");

            SteamInventory = GetISteamInventory(initialSteamUser, steamPipe, "STEAMINVENTORY_INTERFACE_V003");

            if (SteamInventory == IntPtr.Zero)
                throw new InvalidOperationException("Failed to get ISteamInventory interface version STEAMINVENTORY_INTERFACE_V003.");

            SteamVideo = GetISteamVideo(initialSteamUser, steamPipe, "STEAMVIDEO_INTERFACE_V007");

            if (SteamVideo == IntPtr.Zero)
                throw new InvalidOperationException("Failed to get ISteamVideo interface version STEAMVIDEO_INTERFACE_V007.");

            SteamParentalSettings = GetISteamParentalSettings(initialSteamUser, steamPipe, "STEAMPARENTALSETTINGS_INTERFACE_VERSION001");

            if (SteamParentalSettings == IntPtr.Zero)
                throw new InvalidOperationException("Failed to get ISteamParentalSettings interface version STEAMPARENTALSETTINGS_INTERFACE_VERSION001.");

            SteamInput = GetISteamInput(initialSteamUser, steamPipe, "SteamInput006");

            if (SteamInput == IntPtr.Zero)
                throw new InvalidOperationException("Failed to get ISteamInput interface version SteamInput006.");

            SteamParties = GetISteamParties(initialSteamUser, steamPipe, "SteamParties002");

            if (SteamParties == IntPtr.Zero)
                throw new InvalidOperationException("Failed to get ISteamParties interface version SteamParties002.");

            SteamRemotePlay = GetISteamRemotePlay(initialSteamUser, steamPipe, "STEAMREMOTEPLAY_INTERFACE_VERSION002");

            if (SteamRemotePlay == IntPtr.Zero)
                throw new InvalidOperationException("Failed to get ISteamRemotePlay interface version STEAMREMOTEPLAY_INTERFACE_VERSION002.");

            // One handle serves both lookups in the conditional below. It stays alive for all of
            // them because it is disposed only when the using block ends.
            using (var networkingUtilsClientHandle = new UTF8StringHandle("SteamNetworkingUtils004"))
            {
                // The user-side lookup is tried first. When it yields a non-zero pointer, the same
                // user-side lookup supplies the stored value. Otherwise the game-server lookup
                // with the same user and name is used.
                SteamNetworkingUtils = SteamApi.SteamInternal_FindOrCreateUserInterface(initialSteamUser, networkingUtilsClientHandle) != IntPtr.Zero
                    ? SteamApi.SteamInternal_FindOrCreateUserInterface(initialSteamUser, networkingUtilsClientHandle)
                    : SteamApi.SteamInternal_FindOrCreateGameServerInterface(initialSteamUser, networkingUtilsClientHandle);
            }
            // Only the result of the branch that was taken is checked. If both lookups returned
            // zero, the constructor throws here.
            if (SteamNetworkingUtils == IntPtr.Zero)
                throw new InvalidOperationException("Failed to get ISteamNetworkingUtils interface version SteamNetworkingUtils004.");

            // Sockets, messages and timeline use only the user-side lookup, with no game-server
            // fallback.
            using (var networkingSocketsClientHandle = new UTF8StringHandle("SteamNetworkingSockets012"))
            {
                SteamNetworkingSockets = SteamApi.SteamInternal_FindOrCreateUserInterface(initialSteamUser, networkingSocketsClientHandle);
            }
            if (SteamNetworkingSockets == IntPtr.Zero)
                throw new InvalidOperationException("Failed to get ISteamNetworkingSockets interface version SteamNetworkingSockets012.");

            using (var networkingMessagesClientHandle = new UTF8StringHandle("SteamNetworkingMessages002"))
            {
                SteamNetworkingMessages = SteamApi.SteamInternal_FindOrCreateUserInterface(initialSteamUser, networkingMessagesClientHandle);
            }
            if (SteamNetworkingMessages == IntPtr.Zero)
                throw new InvalidOperationException("Failed to get ISteamNetworkingMessages interface version SteamNetworkingMessages002.");

            // Timeline is the last lookup. If the constructor gets past the check below, every
            // property holds a non-zero pointer.
            using (var timelineHandle = new UTF8StringHandle("STEAMTIMELINE_INTERFACE_V004"))
            {
                SteamTimeline = SteamApi.SteamInternal_FindOrCreateUserInterface(initialSteamUser, timelineHandle);
            }
            if (SteamTimeline == IntPtr.Zero)
                throw new InvalidOperationException("Failed to get ISteamTimeline interface version STEAMTIMELINE_INTERFACE_V004.");
        }

        /// <summary>
        /// Asks the client for a new pipe and casts the raw native value to SteamPipeId. The result
        /// is returned unchecked, unlike the constructor's zero test on its own pipe.
        /// </summary>
        public SteamPipeId CreateSteamPipe()
        {
            return (SteamPipeId) SteamClientCall.CreateSteamPipe(SteamClient);
        }

        /// <summary>
        /// Passes the caller's pipe straight through and returns the client's success flag without
        /// further handling.
        /// </summary>
        public Boolean ReleaseSteamPipe(SteamPipeId steamPipe)
        {
            return SteamClientCall.BReleaseSteamPipe(SteamClient, steamPipe);
        }

        /// <summary>
        /// Returns the user connected on the given pipe, cast from the raw native value. No zero
        /// check is made here.
        /// </summary>
        public SteamUserId ConnectToGlobalUser(SteamPipeId steamPipe)
        {
            return (SteamUserId) SteamClientCall.ConnectToGlobalUser(SteamClient, steamPipe);
        }

        /// <summary>
        /// The native call fills steamPipe through the out parameter, so the caller receives both
        /// the new user and the pipe it belongs to. accountType is forwarded unchanged.
        /// </summary>
        public SteamUserId CreateLocalUser(out SteamPipeId steamPipe, AccountType accountType)
        {
            return (SteamUserId) SteamClientCall.CreateLocalUser(SteamClient, out steamPipe, accountType);
        }

        /// <summary>
        /// Takes the pipe and user as a pair. The call returns nothing, so a failure is not
        /// reported to the caller.
        /// </summary>
        public void ReleaseUser(SteamPipeId steamPipe, SteamUserId user)
        {
            SteamClientCall.ReleaseUser(SteamClient, steamPipe, user);
        }

        /// <summary>
        /// Pattern shared by the GetISteam* wrappers: the version name is marshalled to UTF-8 and
        /// the call runs with the stored client pointer. The handle is disposed when the using
        /// block exits, after the native call has returned. The raw pointer comes back unchecked,
        /// so IntPtr.Zero reaches the caller, which is what the constructor's checks test for.
        /// </summary>
        public IntPtr GetISteamUser(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion)
        {
            using (var pchVersionHandle = new UTF8StringHandle(pchVersion))
            {
                return SteamClientCall.GetISteamUser(SteamClient, steamUser, steamPipe, pchVersionHandle);
            }
        }

        /// <summary>
        /// Same pattern for the game-server interface. The constructor does not request it, so no
        /// pointer for it is stored.
        /// </summary>
        public IntPtr GetISteamGameServer(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion)
        {
            using (var pchVersionHandle = new UTF8StringHandle(pchVersion))
            {
                return SteamClientCall.GetISteamGameServer(SteamClient, steamUser, steamPipe, pchVersionHandle);
            }
        }

        public IntPtr GetISteamFriends(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion)
        {
            using (var pchVersionHandle = new UTF8StringHandle(pchVersion))
            {
                return SteamClientCall.GetISteamFriends(SteamClient, steamUser, steamPipe, pchVersionHandle);
            }
        }

        /// <summary>
        /// Takes no user, unlike its neighbours, which matches the constructor's pipe-only request
        /// for utils.
        /// </summary>
        public IntPtr GetISteamUtils(SteamPipeId steamPipe, String pchVersion)
        {
            using (var pchVersionHandle = new UTF8StringHandle(pchVersion))
            {
                return SteamClientCall.GetISteamUtils(SteamClient, steamPipe, pchVersionHandle);
            }
        }

        public IntPtr GetISteamMatchmaking(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion)
        {
            using (var pchVersionHandle = new UTF8StringHandle(pchVersion))
            {
                return SteamClientCall.GetISteamMatchmaking(SteamClient, steamUser, steamPipe, pchVersionHandle);
            }
        }

        public IntPtr GetISteamMatchmakingServers(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion)
        {
            using (var pchVersionHandle = new UTF8StringHandle(pchVersion))
            {
                return SteamClientCall.GetISteamMatchmakingServers(SteamClient, steamUser, steamPipe, pchVersionHandle);
            }
        }

        /// <summary>
        /// Accepts any version name rather than being tied to one interface, with the same user,
        /// pipe and UTF-8 handling as the others.
        /// </summary>
        public IntPtr GetISteamGenericInterface(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion)
        {
            using (var pchVersionHandle = new UTF8StringHandle(pchVersion))
            {
                return SteamClientCall.GetISteamGenericInterface(SteamClient, steamUser, steamPipe, pchVersionHandle);
            }
        }

        public IntPtr GetISteamUserStats(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion)
        {
            using (var pchVersionHandle = new UTF8StringHandle(pchVersion))
            {
                return SteamClientCall.GetISteamUserStats(SteamClient, steamUser, steamPipe, pchVersionHandle);
            }
        }

        /// <summary>
        /// Game-server stats follow the same pattern. Like the game-server interface, they are not
        /// requested by the constructor.
        /// </summary>
        public IntPtr GetISteamGameServerStats(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion)
        {
            using (var pchVersionHandle = new UTF8StringHandle(pchVersion))
            {
                return SteamClientCall.GetISteamGameServerStats(SteamClient, steamUser, steamPipe, pchVersionHandle);
            }
        }

        public IntPtr GetISteamApps(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion)
        {
            using (var pchVersionHandle = new UTF8StringHandle(pchVersion))
            {
                return SteamClientCall.GetISteamApps(SteamClient, steamUser, steamPipe, pchVersionHandle);
            }
        }

        public IntPtr GetISteamNetworking(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion)
        {
            using (var pchVersionHandle = new UTF8StringHandle(pchVersion))
            {
                return SteamClientCall.GetISteamNetworking(SteamClient, steamUser, steamPipe, pchVersionHandle);
            }
        }

        public IntPtr GetISteamRemoteStorage(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion)
        {
            using (var pchVersionHandle = new UTF8StringHandle(pchVersion))
            {
                return SteamClientCall.GetISteamRemoteStorage(SteamClient, steamUser, steamPipe, pchVersionHandle);
            }
        }

        public IntPtr GetISteamScreenshots(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion)
        {
            using (var pchVersionHandle = new UTF8StringHandle(pchVersion))
            {
                return SteamClientCall.GetISteamScreenshots(SteamClient, steamUser, steamPipe, pchVersionHandle);
            }
        }

        public IntPtr GetISteamGameSearch(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion)
        {
            using (var pchVersionHandle = new UTF8StringHandle(pchVersion))
            {
                return SteamClientCall.GetISteamGameSearch(SteamClient, steamUser, steamPipe, pchVersionHandle);
            }
        }

        /// <summary>
        /// Needs only the client pointer and returns the client's IPC call count as an unsigned
        /// 32-bit value.
        /// </summary>
        public UInt32 GetIPCCallCount()
        {
            return SteamClientCall.GetIPCCallCount(SteamClient);
        }

        /// <summary>
        /// Returns the client's flag from its shutdown-if-all-pipes-closed check. The stored
        /// interface pointers are left as they are, whatever the result.
        /// </summary>
        public Boolean ShutdownIfAllPipesClosed()
        {
            return SteamClientCall.BShutdownIfAllPipesClosed(SteamClient);
        }

        /// <summary>
        /// The wrappers from here to the end repeat the user, pipe and UTF-8 version pattern for
        /// the interfaces the constructor fills, from HTTP through remote play.
        /// </summary>
        public IntPtr GetISteamHTTP(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion)
        {
            using (var pchVersionHandle = new UTF8StringHandle(pchVersion))
            {
                return SteamClientCall.GetISteamHTTP(SteamClient, steamUser, steamPipe, pchVersionHandle);
            }
        }

        public IntPtr GetISteamController(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion)
        {
            using (var pchVersionHandle = new UTF8StringHandle(pchVersion))
            {
                return SteamClientCall.GetISteamController(SteamClient, steamUser, steamPipe, pchVersionHandle);
            }
        }

        public IntPtr GetISteamUGC(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion)
        {
            using (var pchVersionHandle = new UTF8StringHandle(pchVersion))
            {
                return SteamClientCall.GetISteamUGC(SteamClient, steamUser, steamPipe, pchVersionHandle);
            }
        }

        public IntPtr GetISteamMusic(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion)
        {
            using (var pchVersionHandle = new UTF8StringHandle(pchVersion))
            {
                return SteamClientCall.GetISteamMusic(SteamClient, steamUser, steamPipe, pchVersionHandle);
            }
        }

        public IntPtr GetISteamMusicRemote(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion)
        {
            using (var pchVersionHandle = new UTF8StringHandle(pchVersion))
            {
                return SteamClientCall.GetISteamMusicRemote(SteamClient, steamUser, steamPipe, pchVersionHandle);
            }
        }

        /// <summary>
        /// Receives the version name with the underscore before its number from the constructor and
        /// forwards it untouched.
        /// </summary>
        public IntPtr GetISteamHTMLSurface(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion)
        {
            using (var pchVersionHandle = new UTF8StringHandle(pchVersion))
            {
                return SteamClientCall.GetISteamHTMLSurface(SteamClient, steamUser, steamPipe, pchVersionHandle);
            }
        }

        public IntPtr GetISteamInventory(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion)
        {
            using (var pchVersionHandle = new UTF8StringHandle(pchVersion))
            {
                return SteamClientCall.GetISteamInventory(SteamClient, steamUser, steamPipe, pchVersionHandle);
            }
        }

        public IntPtr GetISteamVideo(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion)
        {
            using (var pchVersionHandle = new UTF8StringHandle(pchVersion))
            {
                return SteamClientCall.GetISteamVideo(SteamClient, steamUser, steamPipe, pchVersionHandle);
            }
        }

        public IntPtr GetISteamParentalSettings(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion)
        {
            using (var pchVersionHandle = new UTF8StringHandle(pchVersion))
            {
                return SteamClientCall.GetISteamParentalSettings(SteamClient, steamUser, steamPipe, pchVersionHandle);
            }
        }

        /// <summary>
        /// Input and controller are separate interfaces with their own version names, each
        /// requested through its own wrapper.
        /// </summary>
        public IntPtr GetISteamInput(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion)
        {
            using (var pchVersionHandle = new UTF8StringHandle(pchVersion))
            {
                return SteamClientCall.GetISteamInput(SteamClient, steamUser, steamPipe, pchVersionHandle);
            }
        }

        public IntPtr GetISteamParties(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion)
        {
            using (var pchVersionHandle = new UTF8StringHandle(pchVersion))
            {
                return SteamClientCall.GetISteamParties(SteamClient, steamUser, steamPipe, pchVersionHandle);
            }
        }

        /// <summary>
        /// Last wrapper. Its result feeds SteamRemotePlay during construction, where a zero pointer
        /// aborts the whole object.
        /// </summary>
        public IntPtr GetISteamRemotePlay(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion)
        {
            using (var pchVersionHandle = new UTF8StringHandle(pchVersion))
            {
                return SteamClientCall.GetISteamRemotePlay(SteamClient, steamUser, steamPipe, pchVersionHandle);
            }
        }
    }
}
