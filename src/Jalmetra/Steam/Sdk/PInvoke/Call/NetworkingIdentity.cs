using System;
using System.Runtime.InteropServices;
using Jalmetra.Steam.Sdk.Ids;
using Jalmetra.Steam.Sdk.NetworkingIdentity;
using static Jalmetra.Steam.Sdk.Helper;

namespace Jalmetra.Steam.Sdk.PInvoke.Call
{
    /// <summary>
    /// The identity's own calls; each takes the struct by ref, so setters change the caller's value.
    /// </summary>
    internal static class NetworkingIdentity
    {
        private const string Lib = "steam_api64";

        [DllImport(Lib, EntryPoint = "SteamAPI_SteamNetworkingIdentity_Clear")]
        public static extern void Clear(ref SteamNetworkingIdentity self);

        /// <summary>
        /// The I1 attribute reads the one-byte native bool; without it the result is read as a
        /// four-byte value.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SteamAPI_SteamNetworkingIdentity_IsInvalid")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool IsInvalid(ref SteamNetworkingIdentity self);

        [DllImport(Lib, EntryPoint = "SteamAPI_SteamNetworkingIdentity_SetSteamID")]
        public static extern void SetSteamID(ref SteamNetworkingIdentity self, SteamId steamID);

        [DllImport(Lib, EntryPoint = "SteamAPI_SteamNetworkingIdentity_GetSteamID")]
        public static extern SteamId GetSteamID(ref SteamNetworkingIdentity self);

        /// <summary>
        /// This is the raw-number form of SetSteamID. On an address identity GetSteamID64 returns
        /// 0, as the tests check.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SteamAPI_SteamNetworkingIdentity_SetSteamID64")]
        public static extern void SetSteamID64(ref SteamNetworkingIdentity self, UInt64 steamID);

        [DllImport(Lib, EntryPoint = "SteamAPI_SteamNetworkingIdentity_GetSteamID64")]
        public static extern UInt64 GetSteamID64(ref SteamNetworkingIdentity self);

        /// <summary>
        /// Returns false when the string is refused. In the tests a 33-character id is refused and
        /// a 10-character one is kept.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SteamAPI_SteamNetworkingIdentity_SetXboxPairwiseID")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SetXboxPairwiseID(ref SteamNetworkingIdentity self, UTF8StringHandle pszString);

        /// <summary>
        /// nIPv4 is a plain number, so the first octet is its high byte: 0x7F000001 prints as
        /// 127.0.0.1.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SteamAPI_SteamNetworkingIdentity_SetIPv4Addr")]
        public static extern void SetIPv4Addr(ref SteamNetworkingIdentity self, uint nIPv4, ushort nPort);

        [DllImport(Lib, EntryPoint = "SteamAPI_SteamNetworkingIdentity_GetIPv4")]
        public static extern uint GetIPv4(ref SteamNetworkingIdentity self);

        [DllImport(Lib, EntryPoint = "SteamAPI_SteamNetworkingIdentity_IsEqualTo")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool IsEqualTo(ref SteamNetworkingIdentity self, ref SteamNetworkingIdentity x);

        /// <summary>
        /// Writes NUL-terminated text into buf, a caller-owned block of cbBuf bytes. Nothing is
        /// returned, so the caller reads the text back from buf.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SteamAPI_SteamNetworkingIdentity_ToString")]
        public static extern void ToString(ref SteamNetworkingIdentity self, IntPtr buf, int cbBuf);

        /// <summary>
        /// Returns false for text it cannot parse, such as "nonsense" in the tests.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SteamAPI_SteamNetworkingIdentity_ParseString")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool ParseString(ref SteamNetworkingIdentity self, UTF8StringHandle pszStr);
    }
}
