using System.Runtime.InteropServices;
using Jalmetra.Steam.Sdk.SteamEnums;

namespace Jalmetra.Steam.Sdk.Callbacks.Response;

/// <summary>
/// The answer to a Web API ticket request. Only the first TicketSize bytes of Ticket are the
/// ticket.
/// </summary>
[CallbackIdentity(168)]
[StructLayout(LayoutKind.Sequential)]
public struct GetTicketForWebApiResponse : ICallback
{
    public uint AuthTicket;
    public Result Result;
    public int TicketSize;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2560)]
    public byte[] Ticket;
}
