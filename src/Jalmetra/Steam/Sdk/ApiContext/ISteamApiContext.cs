/*
 * Declares the contract for the running client's context: one native pointer per interface, plus
 * the client-interface calls that open pipes, attach users and look up interfaces by version
 * string. A caller gets it from ISteamApiContextProvider, creates or connects a pipe and a user,
 * and passes both handles with a version string to a GetISteam* lookup. Distinct SteamPipeId and
 * SteamUserId types keep the two handles from being swapped, because both cross the boundary as
 * plain 32-bit numbers.
 */
using System;
using Jalmetra.Steam.Sdk.Ids;
using Jalmetra.Steam.Sdk.SteamEnums;

namespace Jalmetra.Steam.Sdk.ApiContext
{
    /// <summary>
    /// The native interface pointers of the running client, and the pipe, user and interface calls
    /// made through its client interface.
    /// </summary>
    public interface ISteamApiContext
    {
        /// <summary>
        /// Each pointer is passed as the self argument of the matching flat calls in the
        /// PInvoke.Call classes, for example SteamApps to SteamApi.GetAppInstallDir.
        /// </summary>
        IntPtr SteamClient { get; }
        IntPtr SteamUser { get; }
        IntPtr SteamFriends { get; }
        IntPtr SteamUtils { get; }
        IntPtr SteamMatchmaking { get; }
        IntPtr SteamUserStats { get; }
        IntPtr SteamApps { get; }
        IntPtr SteamMatchmakingServers { get; }
        IntPtr SteamNetworking { get; }
        IntPtr SteamRemoteStorage { get; }
        IntPtr SteamScreenshots { get; }
        IntPtr SteamGameSearch { get; }
        IntPtr SteamHTTP { get; }
        IntPtr SteamController { get; }
        IntPtr SteamUGC { get; }
        IntPtr SteamMusic { get; }
        IntPtr SteamMusicRemote { get; }
        IntPtr SteamHTMLSurface { get; }
        IntPtr SteamInventory { get; }
        IntPtr SteamVideo { get; }
        IntPtr SteamParentalSettings { get; }
        IntPtr SteamInput { get; }
        IntPtr SteamParties { get; }
        IntPtr SteamRemotePlay { get; }
        IntPtr SteamNetworkingUtils { get; }
        IntPtr SteamNetworkingSockets { get; }
        IntPtr SteamNetworkingMessages { get; }
        IntPtr SteamTimeline { get; }

        SteamPipeId CreateSteamPipe();
        /// <summary>
        /// In the tests a pipe can be released once: the first call returns true, and a second call
        /// on the same handle returns false.
        /// </summary>
        Boolean ReleaseSteamPipe(SteamPipeId steamPipe);
        /// <summary>
        /// Joins the signed-in user to an existing pipe; a SteamUserId of 0 means no user was
        /// attached.
        /// </summary>
        SteamUserId ConnectToGlobalUser(SteamPipeId steamPipe);
        /// <summary>
        /// Opens its own pipe and returns it through the out parameter, so no CreateSteamPipe call
        /// is needed first. The tests expect that pipe to differ from one made by CreateSteamPipe.
        /// </summary>
        SteamUserId CreateLocalUser(out SteamPipeId steamPipe, AccountType accountType);
        void ReleaseUser(SteamPipeId steamPipe, SteamUserId user);
        /// <summary>
        /// The version string names an exact interface revision. In the tests SteamUser023 yields a
        /// pointer and SteamUser999 yields IntPtr.Zero, so check the result before using it.
        /// </summary>
        IntPtr GetISteamUser(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion);
        IntPtr GetISteamGameServer(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion);
        IntPtr GetISteamFriends(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion);
        IntPtr GetISteamUtils(SteamPipeId steamPipe, String pchVersion);
        IntPtr GetISteamMatchmaking(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion);
        IntPtr GetISteamMatchmakingServers(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion);
        IntPtr GetISteamGenericInterface(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion);
        IntPtr GetISteamUserStats(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion);
        IntPtr GetISteamGameServerStats(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion);
        IntPtr GetISteamApps(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion);
        IntPtr GetISteamNetworking(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion);
        IntPtr GetISteamRemoteStorage(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion);
        IntPtr GetISteamScreenshots(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion);
        IntPtr GetISteamGameSearch(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion);
        /// <summary>
        /// GetIPCCallCount and ShutdownIfAllPipesClosed take no pipe or user handle and act on the
        /// client as a whole.
        /// </summary>
        UInt32 GetIPCCallCount();
        Boolean ShutdownIfAllPipesClosed();
        /// <summary>
        /// The lookups from here down repeat the user, pipe, version shape of the ones above.
        /// </summary>
        IntPtr GetISteamHTTP(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion);
        IntPtr GetISteamController(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion);
        IntPtr GetISteamUGC(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion);
        IntPtr GetISteamMusic(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion);
        IntPtr GetISteamMusicRemote(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion);
        IntPtr GetISteamHTMLSurface(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion);
        IntPtr GetISteamInventory(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion);
        IntPtr GetISteamVideo(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion);
        IntPtr GetISteamParentalSettings(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion);
        IntPtr GetISteamInput(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion);
        IntPtr GetISteamParties(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion);
        IntPtr GetISteamRemotePlay(SteamUserId steamUser, SteamPipeId steamPipe, String pchVersion);
    }
}
