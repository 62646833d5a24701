/*
 * Sequential layout packed to 8 bytes, so the fields map in order onto native memory.
 */
using System.Runtime.InteropServices;

namespace Jalmetra.Steam.Sdk.Callbacks
{
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct CallbackMsg
    {
        public int SteamUser;
        public int Callback;
        public System.IntPtr PubParam;
        public int CubParam;
    }
}
