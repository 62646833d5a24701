/*
 * Registers the Steam SDK, its API context provider and the callback dispatcher as singletons, so
 * SteamSdk and every other consumer share one dispatcher with its single loop and handler tables.
 */
using Jalmetra.Steam.Sdk;
using Jalmetra.Steam.Sdk.ApiContext;
using Jalmetra.Steam.Sdk.Callbacks;

namespace Microsoft.Extensions.DependencyInjection;

public static class SteamSdkDiExtensions
{
    public static IServiceCollection AddSteamSdk(this IServiceCollection services)
    {
        services.AddSingleton<ISteamSdk, SteamSdk>();
        services.AddSingleton<ISteamApiContextProvider, SteamApiContextProvider>();
        services.AddSingleton<ICallbackDispatchingService, CallbackDispatchingService>();

        return services;
    }
}
