/*
 * Runs a background loop that polls the native Steam manual-dispatch API and hands each incoming
 * callback payload to managed handlers registered by callback identity. StartLoop initialises
 * manual dispatch, allocates one unmanaged buffer that is reused for every message, and starts a
 * task that calls RunFrame about once a second until StopLoop cancels it. Register adds handlers
 * under a lock that RunFrame also takes. Each handler list is emptied after one delivery, so a
 * registration is served once. StopLoop waits for the loop, drops all handlers and frees the
 * buffer, so it must follow StartLoop.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Jalmetra.Steam.Sdk.Callbacks.Response;
using Jalmetra.Steam.Sdk.Ids;
using Jalmetra.Steam.Sdk.PInvoke.Call;
using Microsoft.Extensions.Logging;

namespace Jalmetra.Steam.Sdk.Callbacks;

public class CallbackDispatchingService : ICallbackDispatchingService
{
    private IntPtr _callbackMsg;
    private CancellationTokenSource _loopCancellation;
    private Task _loop;
    private readonly ILogger<CallbackDispatchingService> _logger;
    /// <summary>
    /// Handlers are keyed by callback identity; several may wait on the same identity, and all of
    /// them are served by the next matching message.
    /// </summary>
    private readonly Dictionary<int, List<CallbackBase>> _registeredCallbacks = new();
    private readonly Dictionary<UInt64, List<CallResult>> _registeredCallResults = new();
    private readonly object _lockObj = new();

    public CallbackDispatchingService(ILogger<CallbackDispatchingService> logger)
    {
        _logger = logger;
    }

    public void StartLoop()
    {
        SteamApi.ManualDispatch_Init();
        _callbackMsg = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(CallbackMsg)));

        _loopCancellation = new CancellationTokenSource();
        var stopping = _loopCancellation.Token;
        _loop = Task.Run(() =>
        {
            while (!stopping.IsCancellationRequested)
            {
                RunFrame();
                // Sleeps up to 1000 ms between frames but returns at once when cancellation is
                // signalled, so StopLoop does not wait out a full second.
                stopping.WaitHandle.WaitOne(1000);
            }
        });
    }

    public void StopLoop()
    {
        // The loop ends before the buffer it reads is freed. Handlers removed here never receive a
        // result.
        _loopCancellation?.Cancel();
        _loop?.Wait();
        UnregisterAll();
        Marshal.FreeHGlobal(_callbackMsg);
        _callbackMsg = IntPtr.Zero;
    }

    public void Register<T>(Callback<T> func) where T : ICallback
    {
        // The identity comes from the attribute on T; a type without one throws here, before
        // anything is registered.
        var callbackId = CallbackIdentities.GetCallbackIdentity(typeof(T));
        lock (_lockObj)
        {
            if (!_registeredCallbacks.TryGetValue(callbackId, out var handlers))
            {
                handlers = new List<CallbackBase>();
                _registeredCallbacks.Add(callbackId, handlers);
            }

            handlers.Add(func);
        }
    }

    private void UnregisterAll()
    {
        lock (_lockObj)
        {
            _registeredCallbacks.Clear();
            _registeredCallResults.Clear();
        }
    }

    internal void RunFrame()
    {
        var hSteamPipe = SteamApi.GetSteamPipe();
        SteamApi.ManualDispatch_RunFrame(hSteamPipe);

        // Drains every pending message for this pipe in one frame; each one is copied out of the
        // shared buffer into msg.
        while (SteamApi.ManualDispatch_GetNextCallback(hSteamPipe, _callbackMsg))
        {
            var msg = (CallbackMsg)Marshal.PtrToStructure(_callbackMsg, typeof(CallbackMsg));
            try
            {
                switch (msg.Callback)
                {
                    // Check for dispatching API call results
                    case (int)SteamEnums.CallbackIdentity.SteamAPICallCompleted:
                        var res = (SteamApiCallResult)Marshal.PtrToStructure(msg.PubParam, typeof(SteamApiCallResult));
                        // A call-completed message carries only a header. The real result is
                        // fetched into a buffer of CubParam bytes and routed by res.Callback, the
                        // result identity of the originating call, not by the completion message's
                        // own identity.
                        var ptr = Marshal.AllocHGlobal((int)res.CubParam);
                        try
                        {
                            if (SteamApi.ManualDispatch_GetAPICallResult(
                                    hSteamPipe
                                    , res.asyncCall
                                    , ptr
                                    , (int)res.CubParam
                                    , res.Callback
                                    , out var failed
                                ))
                            {
                                // An I/O failure leaves the payload undefined, so handlers get it
                                // zeroed, and no result field reads as OK.
                                if (failed)
                                    Marshal.Copy(new byte[res.CubParam], 0, ptr, (int)res.CubParam);
                                lock (_lockObj)
                                {
                                    if (_registeredCallbacks.TryGetValue(res.Callback, out var value))
                                    {
                                        foreach (var func in value)
                                        {
                                            // The buffer is freed in the finally below once all
                                            // handlers have run, so this pointer is valid only
                                            // during SetResult.
                                            func.SetResult(ptr);
                                        }

                                        value.Clear();
                                    }
                                }
                            }
                        }
                        finally
                        {
                            Marshal.FreeHGlobal(ptr);
                        }

                        break;

                    default:
                        lock (_lockObj)
                        {
                            if (_registeredCallbacks.TryGetValue(msg.Callback, out var value))
                            {
                                foreach (var func in value)
                                {
                                    func.SetResult(msg.PubParam);
                                }

                                value.Clear();
                            }
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                // A failing handler is logged and the loop moves on to the next message instead of
                // ending the dispatch task.
                _logger.LogError(ex, "Failed to dispatch steam event");
            }
            finally
            {
                // Runs even after an exception, so each message taken from the queue is released
                // before the next one is fetched.
                SteamApi.ManualDispatch_FreeLastCallback(hSteamPipe);
            }
        }
    }
}
