/*
 * Binds the flat calls of the client interface, each taking the SteamClient pointer as self; every
 * one has a counterpart of like name in ISteamApiContext. Pipes come from CreateSteamPipe, or from
 * CreateLocalUser, which brings its own pipe. A user is then joined to the pipe, and the
 * GetISteam* lookups take that user, the pipe and a version string. The typed handle structs wrap
 * a single 32-bit number and cross the boundary as that number, so their layout must stay that one
 * field.
 */
using System;
using System.Runtime.InteropServices;
using Jalmetra.Steam.Sdk.Ids;
using Jalmetra.Steam.Sdk.SteamEnums;
using static Jalmetra.Steam.Sdk.Helper;

namespace Jalmetra.Steam.Sdk.PInvoke.Call
{
    /// <summary>
    /// The client interface's calls; self is the SteamClient pointer. Each GetISteam* call returns
    /// zero when the version is not served.
    /// </summary>
    internal static class SteamClient
    {
        private const string Lib = "steam_api64";

        /// <summary>
        /// Returns a raw int; the explicit SteamPipeId cast turns it into the typed handle, and 0
        /// means no pipe was made.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SteamAPI_ISteamClient_CreateSteamPipe")]
        public static extern int CreateSteamPipe(IntPtr self);

        /// <summary>
        /// The I1 attributes read the native one-byte bool; without them the default marshalling
        /// expects a four-byte value. In the tests this is true for a live pipe and false when the
        /// same handle is released a second time.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SteamAPI_ISteamClient_BReleaseSteamPipe")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool BReleaseSteamPipe(IntPtr self, SteamPipeId hSteamPipe);

        /// <summary>
        /// Returns the user handle as a raw int; 0 means the user could not be attached to the
        /// pipe.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SteamAPI_ISteamClient_ConnectToGlobalUser")]
        public static extern int ConnectToGlobalUser(IntPtr self, SteamPipeId hSteamPipe);

        /// <summary>
        /// phSteamPipe is written by the native side, so no pipe needs to exist beforehand. The
        /// tests check that it differs from a pipe made by CreateSteamPipe.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SteamAPI_ISteamClient_CreateLocalUser")]
        public static extern int CreateLocalUser(IntPtr self, out SteamPipeId phSteamPipe, AccountType eAccountType);

        /// <summary>
        /// Takes the pipe first and then the user, which is the reverse of the lookups'
        /// user-then-pipe order. Because the two handles are distinct types, swapping them does not
        /// compile.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SteamAPI_ISteamClient_ReleaseUser")]
        public static extern void ReleaseUser(IntPtr self, SteamPipeId hSteamPipe, SteamUserId hUser);

        /// <summary>
        /// Takes only self; it reports a count from the client as a whole, not from one pipe.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SteamAPI_ISteamClient_GetIPCCallCount")]
        public static extern uint GetIPCCallCount(IntPtr self);

        /// <summary>
        /// Also a one-byte bool, so it carries the same I1 return attribute as BReleaseSteamPipe.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SteamAPI_ISteamClient_BShutdownIfAllPipesClosed")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool BShutdownIfAllPipesClosed(IntPtr self);

        /// <summary>
        /// pchVersion crosses as the handle's pointer to UTF-8 text. SafeHandle marshalling keeps
        /// the handle alive for the length of the call, so the text cannot be freed mid-call. In
        /// the tests SteamUser023 is served and SteamUser999 gives zero.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SteamAPI_ISteamClient_GetISteamUser")]
        public static extern IntPtr GetISteamUser(IntPtr self, SteamUserId steamUser, SteamPipeId steamPipe, UTF8StringHandle pchVersion);

        /// <summary>
        /// Same shape as GetISteamUser; only the entry point and the expected version string
        /// differ.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SteamAPI_ISteamClient_GetISteamGameServer")]
        public static extern IntPtr GetISteamGameServer(IntPtr self, SteamUserId steamUser, SteamPipeId steamPipe, UTF8StringHandle pchVersion);

        [DllImport(Lib, EntryPoint = "SteamAPI_ISteamClient_GetISteamFriends")]
        public static extern IntPtr GetISteamFriends(IntPtr self, SteamUserId steamUser, SteamPipeId steamPipe, UTF8StringHandle pchVersion);

        /// <summary>
        /// This is the only lookup without a user handle: self, the pipe and the version are all it
        /// takes.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SteamAPI_ISteamClient_GetISteamUtils")]
        public static extern IntPtr GetISteamUtils(IntPtr self, SteamPipeId steamPipe, UTF8StringHandle pchVersion);

        [DllImport(Lib, EntryPoint = "SteamAPI_ISteamClient_GetISteamMatchmaking")]
        public static extern IntPtr GetISteamMatchmaking(IntPtr self, SteamUserId steamUser, SteamPipeId steamPipe, UTF8StringHandle pchVersion);

        [DllImport(Lib, EntryPoint = "SteamAPI_ISteamClient_GetISteamMatchmakingServers")]
        public static extern IntPtr GetISteamMatchmakingServers(IntPtr self, SteamUserId steamUser, SteamPipeId steamPipe, UTF8StringHandle pchVersion);

        /// <summary>
        /// The entry point fixes no interface kind; the version string alone picks the interface
        /// that is returned.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SteamAPI_ISteamClient_GetISteamGenericInterface")]
        public static extern IntPtr GetISteamGenericInterface(IntPtr self, SteamUserId steamUser, SteamPipeId steamPipe, UTF8StringHandle pchVersion);

        [DllImport(Lib, EntryPoint = "SteamAPI_ISteamClient_GetISteamUserStats")]
        public static extern IntPtr GetISteamUserStats(IntPtr self, SteamUserId steamUser, SteamPipeId steamPipe, UTF8StringHandle pchVersion);

        /// <summary>
        /// Like the other lookups, this needs a user joined to the pipe beforehand, via
        /// ConnectToGlobalUser or CreateLocalUser.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SteamAPI_ISteamClient_GetISteamGameServerStats")]
        public static extern IntPtr GetISteamGameServerStats(IntPtr self, SteamUserId steamUser, SteamPipeId steamPipe, UTF8StringHandle pchVersion);

        [DllImport(Lib, EntryPoint = "SteamAPI_ISteamClient_GetISteamApps")]
        public static extern IntPtr GetISteamApps(IntPtr self, SteamUserId steamUser, SteamPipeId steamPipe, UTF8StringHandle pchVersion);

        [DllImport(Lib, EntryPoint = "SteamAPI_ISteamClient_GetISteamNetworking")]
        public static extern IntPtr GetISteamNetworking(IntPtr self, SteamUserId steamUser, SteamPipeId steamPipe, UTF8StringHandle pchVersion);

        [DllImport(Lib, EntryPoint = "SteamAPI_ISteamClient_GetISteamRemoteStorage")]
        public static extern IntPtr GetISteamRemoteStorage(IntPtr self, SteamUserId steamUser, SteamPipeId steamPipe, UTF8StringHandle pchVersion);

        [DllImport(Lib, EntryPoint = "SteamAPI_ISteamClient_GetISteamScreenshots")]
        public static extern IntPtr GetISteamScreenshots(IntPtr self, SteamUserId steamUser, SteamPipeId steamPipe, UTF8StringHandle pchVersion);

        [DllImport(Lib, EntryPoint = "SteamAPI_ISteamClient_GetISteamGameSearch")]
        public static extern IntPtr GetISteamGameSearch(IntPtr self, SteamUserId steamUser, SteamPipeId steamPipe, UTF8StringHandle pchVersion);

        [DllImport(Lib, EntryPoint = "SteamAPI_ISteamClient_GetISteamHTTP")]
        public static extern IntPtr GetISteamHTTP(IntPtr self, SteamUserId steamUser, SteamPipeId steamPipe, UTF8StringHandle pchVersion);

        /// <summary>
        /// The context also exposes a SteamController pointer directly, and the tests expect it to
        /// be non-zero after initialization.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SteamAPI_ISteamClient_GetISteamController")]
        public static extern IntPtr GetISteamController(IntPtr self, SteamUserId steamUser, SteamPipeId steamPipe, UTF8StringHandle pchVersion);

        [DllImport(Lib, EntryPoint = "SteamAPI_ISteamClient_GetISteamUGC")]
        public static extern IntPtr GetISteamUGC(IntPtr self, SteamUserId steamUser, SteamPipeId steamPipe, UTF8StringHandle pchVersion);

        [DllImport(Lib, EntryPoint = "SteamAPI_ISteamClient_GetISteamMusic")]
        public static extern IntPtr GetISteamMusic(IntPtr self, SteamUserId steamUser, SteamPipeId steamPipe, UTF8StringHandle pchVersion);

        [DllImport(Lib, EntryPoint = "SteamAPI_ISteamClient_GetISteamMusicRemote")]
        public static extern IntPtr GetISteamMusicRemote(IntPtr self, SteamUserId steamUser, SteamPipeId steamPipe, UTF8StringHandle pchVersion);

        [DllImport(Lib, EntryPoint = "SteamAPI_ISteamClient_GetISteamHTMLSurface")]
        public static extern IntPtr GetISteamHTMLSurface(IntPtr self, SteamUserId steamUser, SteamPipeId steamPipe, UTF8StringHandle pchVersion);

        [DllImport(Lib, EntryPoint = "SteamAPI_ISteamClient_GetISteamInventory")]
        public static extern IntPtr GetISteamInventory(IntPtr self, SteamUserId steamUser, SteamPipeId steamPipe, UTF8StringHandle pchVersion);

        [DllImport(Lib, EntryPoint = "SteamAPI_ISteamClient_GetISteamVideo")]
        public static extern IntPtr GetISteamVideo(IntPtr self, SteamUserId steamUser, SteamPipeId steamPipe, UTF8StringHandle pchVersion);

        [DllImport(Lib, EntryPoint = "SteamAPI_ISteamClient_GetISteamParentalSettings")]
        public static extern IntPtr GetISteamParentalSettings(IntPtr self, SteamUserId steamUser, SteamPipeId steamPipe, UTF8StringHandle pchVersion);

        [DllImport(Lib, EntryPoint = "SteamAPI_ISteamClient_GetISteamInput")]
        public static extern IntPtr GetISteamInput(IntPtr self, SteamUserId steamUser, SteamPipeId steamPipe, UTF8StringHandle pchVersion);

        [DllImport(Lib, EntryPoint = "SteamAPI_ISteamClient_GetISteamParties")]
        public static extern IntPtr GetISteamParties(IntPtr self, SteamUserId steamUser, SteamPipeId steamPipe, UTF8StringHandle pchVersion);

        /// <summary>
        /// Each lookup keeps the same four parameters in the same order. A new one needs only its
        /// entry point name and this signature.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SteamAPI_ISteamClient_GetISteamRemotePlay")]
        public static extern IntPtr GetISteamRemotePlay(IntPtr self, SteamUserId steamUser, SteamPipeId steamPipe, UTF8StringHandle pchVersion);
    }
}
