/*
 * Lazily creates one SteamApiContext through dependency injection on the first Get call and
 * returns that same instance afterwards. If the constructor throws, the field stays unset and the
 * next Get retries.
 */
using System;
using Microsoft.Extensions.DependencyInjection;

namespace Jalmetra.Steam.Sdk.ApiContext
{
    internal class SteamApiContextProvider : ISteamApiContextProvider
    {
        private readonly IServiceProvider _services;
        private SteamApiContext _steamApiContext;

        public SteamApiContextProvider(IServiceProvider services)
        {
            _services = services;
        }

        public ISteamApiContext Get()
        {
            return _steamApiContext ??= ActivatorUtilities.CreateInstance<SteamApiContext>(_services);
        }
    }
}
