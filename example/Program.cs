using System;
using System.Threading;
using Jalmetra.Steam.Sdk;
using Microsoft.Extensions.DependencyInjection;

// Reads what the SDK offers for the running app (SteamAppId) and prints it; the first argument is
// the identity the tickets are made for.
var services = new ServiceCollection();
services.AddLogging();
services.AddSteamSdk();
using var provider = services.BuildServiceProvider();

var steamSdk = provider.GetRequiredService<ISteamSdk>();
steamSdk.Initialize();

var appId = int.Parse(Environment.GetEnvironmentVariable("SteamAppId"));
Console.WriteLine($"Persona name: {steamSdk.GetPersonaName()}");
Console.WriteLine($"Game language: {steamSdk.GetCurrentGameLanguage()}");
Console.WriteLine($"Install folder of app {appId}: {steamSdk.GetGameFolder(appId) ?? "not installed"}");

var webApiTicket = await steamSdk.GetAuthTicketForWebApiAsync(args[0], CancellationToken.None);
Console.WriteLine($"Web API ticket: {webApiTicket.TicketSize} bytes");
var encryptedTicket = await steamSdk.GetEncryptedAuthSessionTicketAsync(args[0], CancellationToken.None);
Console.WriteLine($"Encrypted app ticket: {encryptedTicket.Length} bytes");
