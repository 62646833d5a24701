using System.Runtime.InteropServices;
using Jalmetra.Steam.Sdk.SteamEnums;

namespace Jalmetra.Steam.Sdk.Callbacks.Response;

/// <summary>
/// The call result of an encrypted app ticket request; the ticket itself is read separately after
/// an OK result.
/// </summary>
[CallbackIdentity(154)]
[StructLayout(LayoutKind.Sequential)]
public struct EncryptedAppTicketResponse : ICallback
{
    public Result Result;
}
