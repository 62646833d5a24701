using System;
using System.Runtime.InteropServices;

namespace Jalmetra.Steam.Sdk;

/// <summary>
/// The native API takes and returns text as NUL-terminated UTF-8, so every string crosses the
/// boundary through these two members.
/// </summary>
internal static class Helper
{
    /// <summary>
    /// Owns a NUL-terminated UTF-8 copy of the string in native memory, which is freed on Dispose;
    /// it is passed to native calls as the pointer itself. A null string gives a null pointer.
    /// </summary>
    internal class UTF8StringHandle : SafeHandle
    {
        public UTF8StringHandle(string str) : base(IntPtr.Zero, true)
        {
            SetHandle(Marshal.StringToCoTaskMemUTF8(str));
        }

        public override bool IsInvalid => handle == IntPtr.Zero;

        protected override bool ReleaseHandle()
        {
            Marshal.FreeCoTaskMem(handle);
            return true;
        }
    }

    /// <summary>
    /// Reads native UTF-8 text up to its terminating zero; a null pointer gives null.
    /// </summary>
    public static string PtrToStringUTF8(IntPtr ptr)
    {
        return Marshal.PtrToStringUTF8(ptr);
    }
}
