using System.Runtime.InteropServices;

namespace Jalmetra.Steam.Sdk.Callbacks.Response;

/// <summary>
/// The payload of SteamAPICallCompleted: the finished call's handle, the identity of its result
/// and the result's size in bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct SteamApiCallResult
{
    public ulong asyncCall;
    public int Callback;
    public uint CubParam;
}
