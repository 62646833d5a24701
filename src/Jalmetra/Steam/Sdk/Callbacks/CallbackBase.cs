using System;

namespace Jalmetra.Steam.Sdk.Callbacks;

/// <summary>
/// A handler waiting in the dispatcher for one callback.
/// </summary>
public abstract class CallbackBase
{
    /// <summary>
    /// The payload is freed once this returns, so it must be copied here.
    /// </summary>
    public abstract void SetResult(IntPtr data);
}
