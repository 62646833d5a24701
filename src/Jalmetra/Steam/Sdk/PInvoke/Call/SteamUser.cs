using System;
using System.Runtime.InteropServices;
using static Jalmetra.Steam.Sdk.Helper;

namespace Jalmetra.Steam.Sdk.PInvoke.Call
{
    internal static class SteamUser
    {
        private const string Lib = "steam_api64";

        /// <summary>
        /// Returns the ticket handle; the ticket arrives later as a GetTicketForWebApiResponse callback.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SteamAPI_ISteamUser_GetAuthTicketForWebApi")]
        public static extern uint GetAuthTicketForWebApi(IntPtr self, UTF8StringHandle pchIdentity);

        /// <summary>
        /// Returns the call handle; its EncryptedAppTicketResponse arrives as a call result.
        /// </summary>
        [DllImport(Lib, EntryPoint = "SteamAPI_ISteamUser_RequestEncryptedAppTicket")]
        public static extern ulong RequestEncryptedAppTicket(IntPtr self, byte[] pDataToInclude, int cbDataToInclude);

        [DllImport(Lib, EntryPoint = "SteamAPI_ISteamUser_GetEncryptedAppTicket")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool GetEncryptedAppTicket(IntPtr self, [Out] byte[] pTicket, int cbMaxTicket, out int pcbTicket);
    }
}
