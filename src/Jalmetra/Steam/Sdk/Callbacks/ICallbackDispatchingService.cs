namespace Jalmetra.Steam.Sdk.Callbacks;

/// <summary>
/// Delivers native callbacks to the handlers registered for their identity.
/// </summary>
public interface ICallbackDispatchingService
{
    void StartLoop();
    void StopLoop();
    void Register<T>(Callback<T> func) where T : ICallback;
}
