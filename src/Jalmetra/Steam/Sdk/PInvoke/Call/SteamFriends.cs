using System;
using System.Runtime.InteropServices;

namespace Jalmetra.Steam.Sdk.PInvoke.Call
{
    internal static class SteamFriends
    {
        /// <summary>
        /// The signed-in user's name as native UTF-8 text, owned by the native side.
        /// </summary>
        [DllImport("steam_api64", EntryPoint = "SteamAPI_ISteamFriends_GetPersonaName")]
        public static extern IntPtr GetPersonaName(IntPtr self);
    }
}
