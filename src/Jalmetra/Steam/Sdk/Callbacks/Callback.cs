using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace Jalmetra.Steam.Sdk.Callbacks;

/// <summary>
/// Completes once with the payload marshalled into T; GetResult blocks the calling thread until
/// then.
/// </summary>
public class Callback<T> : CallbackBase, IDisposable where T : ICallback
{
    private readonly ManualResetEventSlim _completed = new();
    private T _result;

    public override void SetResult(IntPtr data)
    {
        _result = Marshal.PtrToStructure<T>(data);
        _completed.Set();
    }

    public T GetResult()
    {
        _completed.Wait();
        return _result;
    }

    public void Dispose()
    {
        _completed.Dispose();
    }
}
