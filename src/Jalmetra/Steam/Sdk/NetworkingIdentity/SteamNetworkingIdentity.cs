using System;
using System.Runtime.InteropServices;
using Jalmetra.Steam.Sdk.Ids;
using Jalmetra.Steam.Sdk.PInvoke.Call;

namespace Jalmetra.Steam.Sdk.NetworkingIdentity;

/// <summary>
/// The native calls take this struct by ref, so field order, the sizes and Pack = 1 must match the
/// native layout. After _type come _cbSize and 32 reserved uints, which take 4 + 128 bytes of
/// storage owned by the native side.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SteamNetworkingIdentity : IEquatable<SteamNetworkingIdentity>
{
    public SteamNetworkingIdentityType _type;
    int _cbSize;
    uint _reserved0;
    uint _reserved1;
    uint _reserved2;
    uint _reserved3;
    uint _reserved4;
    uint _reserved5;
    uint _reserved6;
    uint _reserved7;
    uint _reserved8;
    uint _reserved9;
    uint _reserved10;
    uint _reserved11;
    uint _reserved12;
    uint _reserved13;
    uint _reserved14;
    uint _reserved15;
    uint _reserved16;
    uint _reserved17;
    uint _reserved18;
    uint _reserved19;
    uint _reserved20;
    uint _reserved21;
    uint _reserved22;
    uint _reserved23;
    uint _reserved24;
    uint _reserved25;
    uint _reserved26;
    uint _reserved27;
    uint _reserved28;
    uint _reserved29;
    uint _reserved30;
    uint _reserved31;
    /// <summary>
    /// ToString below allocates exactly this many bytes for the native output.
    /// </summary>
    public const int _cchMaxString = 128; // Max length of the buffer needed to hold any identity, formatted in string format by ToString
    public const int _cchMaxGenericString = 32; // When parsing from a string, we need a temporary buffer to hold literal IPv6 address
    public const int _cchMaxXboxPairwiseID = 33; // Max size of Xbox Pair-wise ID, including '\0'
    public const int _cbMaxGenericBytes = 32;

    public void Clear()
    {
        PInvoke.Call.NetworkingIdentity.Clear(ref this);
    }

    public bool IsInvalid()
    {
        return PInvoke.Call.NetworkingIdentity.IsInvalid(ref this);
    }

    /// <summary>
    /// Setters change this value in place. Calling them on a copy, or on a struct held in a
    /// readonly field, changes only the copy.
    /// </summary>
    public void SetSteamID(SteamId steamID)
    {
        PInvoke.Call.NetworkingIdentity.SetSteamID(ref this, steamID);
    }

    public SteamId GetSteamID()
    {
        return PInvoke.Call.NetworkingIdentity.GetSteamID(ref this);
    }

    public void SetSteamID64(UInt64 steamID)
    {
        PInvoke.Call.NetworkingIdentity.SetSteamID64(ref this, steamID);
    }

    public UInt64 GetSteamID64()
    {
        return PInvoke.Call.NetworkingIdentity.GetSteamID64(ref this);
    }

    public bool SetXboxPairwiseID(string pszString)
    {
        // The UTF-8 handle lives only until the native call returns.
        using var pszStringHandle = new Helper.UTF8StringHandle(pszString);
        return PInvoke.Call.NetworkingIdentity.SetXboxPairwiseID(ref this, pszStringHandle);
    }

    public void SetIPv4Addr(uint nIPv4, ushort nPort)
    {
        PInvoke.Call.NetworkingIdentity.SetIPv4Addr(ref this, nIPv4, nPort);
    }

    public uint GetIPv4()
    {
        return PInvoke.Call.NetworkingIdentity.GetIPv4(ref this);
    }

    // Compares 2 identities to see if they are the same
    public bool Equals(SteamNetworkingIdentity x)
    {
        // x is a local copy, so passing it by ref cannot change the caller's value.
        return PInvoke.Call.NetworkingIdentity.IsEqualTo(ref this, ref x);
    }

    // Print to a human-readable string.  This is suitable for debug messages or any other time you need to encode the identity as a string.
    // It has a number of desirable properties:
    // - The mapping from identity -> string is one-to-one
    // - No file/OS system calls or other time-consuming operations are performed
    // It is not a "user-friendly" string, and it is not intended to be shown to users
    // in most circumstances.  Take care to display a message that makes it clear
    // that the string is machine-readable and is a "techie" string.


    // THIS LIBRARY USES A UTF-8 ENCODED STRING HANDLE!
    public void ToString(out string buf)
    {
        // A 128-byte buffer is decoded as UTF-8 and freed once the string has been copied out.
        var ptr = Marshal.AllocHGlobal(_cchMaxString);
        PInvoke.Call.NetworkingIdentity.ToString(ref this, ptr, _cchMaxString);
        buf = Helper.PtrToStringUTF8(ptr);
        Marshal.FreeHGlobal(ptr);
    }

    // Parse back a string that was generated using SteamNetworkingIdentity::ToString
    public bool ParseString(string pszStr)
    {
        using var pszHandle = new Helper.UTF8StringHandle(pszStr);
        return PInvoke.Call.NetworkingIdentity.ParseString(ref this, pszHandle);
    }
}
