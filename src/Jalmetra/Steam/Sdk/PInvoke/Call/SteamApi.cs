/*
 * Declares the process-level entry points of steam_api64: init, the running check, the global user
 * and pipe handles, interface creation by version, three apps calls that take an ISteamApps
 * pointer as self, and manual callback dispatch. The dispatch calls work per pipe.
 * ManualDispatch_Init comes first, then RunFrame, then GetNextCallback until it returns false,
 * with FreeLastCallback after each message is handled. GetAPICallResult reads the payload of a
 * finished asynchronous call.
 */
using System;
using System.Runtime.InteropServices;
using Jalmetra.Steam.Sdk.Ids;
using Jalmetra.Steam.Sdk.SteamEnums;
using static Jalmetra.Steam.Sdk.Helper;

namespace Jalmetra.Steam.Sdk.PInvoke.Call
{
    /// <summary>
    /// The flat entry points of the native library itself: init, handles, interface lookup, the
    /// apps calls and manual callback dispatch.
    /// </summary>
    internal static class SteamApi
    {
        private const string Lib = "steam_api64";

        /// <summary>
        /// These return raw ints rather than SteamUserId or SteamPipeId, so callers wrap them with
        /// the explicit casts those types define.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SteamAPI_GetHSteamUser")]
        public static extern int GetSteamUser();

        [DllImport(Lib, EntryPoint = "SteamAPI_GetHSteamPipe")]
        public static extern int GetSteamPipe();

        /// <summary>
        /// The I1 attribute matters here: the native bool is one byte, and the default marshalling
        /// would read four.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SteamAPI_IsSteamRunning")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool IsSteamRunning();

        /// <summary>
        /// Takes the '\0'-separated interface versions and a buffer of 1024 bytes for the error text.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SteamInternal_SteamAPI_Init")]
        public static extern SteamApiInitResult SteamInternal_Init(UTF8StringHandle pszInternalCheckInterfaceVersions, IntPtr pOutErrMsg);

        /// <summary>
        /// The version text is passed as the UTF8StringHandle itself, so it stays allocated until
        /// the call returns.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SteamInternal_CreateInterface")]
        public static extern IntPtr SteamInternal_CreateInterface(UTF8StringHandle ver);

        /// <summary>
        /// Takes the user handle, for example from GetSteamUser, and a version string naming the
        /// interface revision.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SteamInternal_FindOrCreateUserInterface")]
        public static extern IntPtr SteamInternal_FindOrCreateUserInterface(SteamUserId hSteamUser, UTF8StringHandle pszVersion);

        [DllImport(Lib, EntryPoint = "SteamInternal_FindOrCreateGameServerInterface")]
        public static extern IntPtr SteamInternal_FindOrCreateGameServerInterface(SteamUserId hSteamUser, UTF8StringHandle pszVersion);

        /// <summary>
        /// pchFolder is a caller-allocated buffer of cchFolderBufferSize bytes that receives the
        /// folder as text. In the tests an app with no folder in the library yields a null folder
        /// from GetGameFolder.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SteamAPI_ISteamApps_GetAppInstallDir")]
        public static extern uint GetAppInstallDir(IntPtr self, AppId appID, IntPtr pchFolder, uint cchFolderBufferSize);

        /// <summary>
        /// Returns a pointer to native UTF-8 text, which is read with Helper.PtrToStringUTF8.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SteamAPI_ISteamApps_GetCurrentGameLanguage")]
        public static extern IntPtr GetCurrentGameLanguage(IntPtr self);

        /// <summary>
        /// In the tests this returns true only while the running app, named by SteamAppId, is
        /// installed.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SteamAPI_ISteamApps_MarkContentCorrupt")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool MarkContentCorrupt(IntPtr self, [MarshalAs(UnmanagedType.I1)] bool bMissingFilesOnly);

        [DllImport(Lib, EntryPoint = "SteamAPI_ManualDispatch_Init")]
        public static extern void ManualDispatch_Init();

        /// <summary>
        /// Takes the raw pipe int from GetSteamPipe, not a SteamPipeId.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SteamAPI_ManualDispatch_RunFrame")]
        public static extern void ManualDispatch_RunFrame(int hSteamPipe);

        /// <summary>
        /// Fills the CallbackMsg at pCallbackMsg with the oldest pending callback; false when none
        /// is pending.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SteamAPI_ManualDispatch_GetNextCallback")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool ManualDispatch_GetNextCallback(int hSteamPipe, IntPtr pCallbackMsg);

        [DllImport(Lib, EntryPoint = "SteamAPI_ManualDispatch_FreeLastCallback")]
        public static extern void ManualDispatch_FreeLastCallback(int hSteamPipe);

        /// <summary>
        /// iCallbackExpected is the identity of the result, for example 154 for
        /// EncryptedAppTicketResponse, and pCallback is a buffer of cubCallback bytes for it.
        /// pbFailed reports whether the call itself failed.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SteamAPI_ManualDispatch_GetAPICallResult")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool ManualDispatch_GetAPICallResult(int hSteamPipe, ulong hSteamAPICall, IntPtr pCallback, int cubCallback, int iCallbackExpected, [MarshalAs(UnmanagedType.I1)] out bool pbFailed);
    }
}
