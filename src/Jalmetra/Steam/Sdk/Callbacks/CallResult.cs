namespace Jalmetra.Steam.Sdk.Callbacks;

/// <summary>
/// A handler waiting for the result of one asynchronous call, keyed by its call handle.
/// </summary>
internal class CallResult
{
}
