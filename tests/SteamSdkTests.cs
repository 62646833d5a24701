/*
 * Exercises the SDK end to end through dependency injection, steering the native library's answers
 * with environment variables. Tests share one initialized provider through a Lazy. Each test first
 * calls Sdk, which resets the variables it depends on, so settings from one test do not carry into
 * the next. Parallel runs are off because the environment and the shared provider belong to the
 * whole process. The tests cover persona, install folder, language, content marking, both ticket
 * paths, networking identities, the raw context calls and failed initialization.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Jalmetra.Steam.Sdk;
using Jalmetra.Steam.Sdk.ApiContext;
using Jalmetra.Steam.Sdk.Callbacks;
using Jalmetra.Steam.Sdk.Ids;
using Jalmetra.Steam.Sdk.NetworkingIdentity;
using Jalmetra.Steam.Sdk.SteamEnums;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Jalmetra.Steam.Sdk.Tests;

/// <summary>
/// Runs the SDK as a caller wires it, against the stand-in in stubs/steam_api. Only one instance
/// is initialised for the whole run, since each Initialize starts a polling loop that never ends.
/// </summary>
public class SteamSdkTests
{
    /// <summary>
    /// Mixes accented Latin and CJK characters, so the persona name and the tickets check UTF-8 in
    /// both directions.
    /// </summary>
    private const string User = "Jörg 山田";
    /// <summary>
    /// A fresh temporary folder serves as the library root for the run. App 480 gets a subfolder
    /// there, and 481 never does.
    /// </summary>
    private static readonly string Library = Directory.CreateTempSubdirectory("steam-library").FullName;
    /// <summary>
    /// Initialize runs once, on first use, with whatever environment the first Sdk call has set.
    /// </summary>
    private static readonly Lazy<ServiceProvider> Shared = new(() =>
    {
        var provider = NewProvider();
        provider.GetRequiredService<ISteamSdk>().Initialize();
        return provider;
    });

    /// <summary>
    /// A third argument of 1 to setenv overwrites a value that is already set.
    /// </summary>
    [DllImport("libc", EntryPoint = "setenv")]
    private static extern int NativeSetEnv(string name, string value, int overwrite);

    [DllImport("libc", EntryPoint = "unsetenv")]
    private static extern int NativeUnsetEnv(string name);

    /// <summary>
    /// The SDK reads the managed copy of the environment and the stand-in the native one.
    /// </summary>
    private static void SetEnv(string name, string value)
    {
        Environment.SetEnvironmentVariable(name, value);
        // A null value removes the variable natively instead of setting it to an empty string,
        // matching what Environment.SetEnvironmentVariable does for null.
        if (value == null)
            NativeUnsetEnv(name);
        else
            NativeSetEnv(name, value, 1);
    }

    /// <summary>
    /// Wires services the same way the example program does. It is used for the shared instance and
    /// for the uninitialized one in the failure test.
    /// </summary>
    private static ServiceProvider NewProvider()
    {
        var services = new ServiceCollection();
        services.AddLogging();
        services.AddSteamSdk();
        return services.BuildServiceProvider();
    }

    /// <summary>
    /// A callback that never arrives fails the test instead of hanging the run.
    /// </summary>
    private static readonly TimeSpan CallbackTimeout = TimeSpan.FromSeconds(10);

    /// <summary>
    /// Defaults to app 480. It clears the language and IO-failure variables before resolving the
    /// shared SDK, so a value set by an earlier test is gone.
    /// </summary>
    private static ISteamSdk Sdk(string appId = "480")
    {
        // CreateDirectory does nothing when the folder already exists, so repeated calls keep a
        // single folder for 480.
        Directory.CreateDirectory(Path.Combine(Library, "480"));
        SetEnv("SteamAppId", appId);
        SetEnv("STEAM_STANDIN_USER", User);
        SetEnv("STEAM_STANDIN_LIBRARY", Library);
        SetEnv("STEAM_STANDIN_LANGUAGE", null);
        SetEnv("STEAM_STANDIN_IO_FAILURE", null);
        return Shared.Value.GetRequiredService<ISteamSdk>();
    }

    [Fact]
    public void PersonaNameIsTheSignedInUser()
    {
        Assert.Equal(User, Sdk().GetPersonaName());
    }

    [Fact]
    public void GameFolderIsTheInstalledAppsFolderOrNull()
    {
        var sdk = Sdk();

        // 481 has no folder under the library, so null is expected.
        Assert.Equal(Path.Combine(Library, "480"), sdk.GetGameFolder(480));
        Assert.Null(sdk.GetGameFolder(481));
    }

    [Fact]
    public void CurrentGameLanguageIsTheClientsLanguage()
    {
        var sdk = Sdk();
        // Set after Sdk, because Sdk clears this variable. The already-initialized SDK must see
        // the change, so the value has to be read when the call is made, not at Initialize.
        SetEnv("STEAM_STANDIN_LANGUAGE", "german");

        Assert.Equal("german", sdk.GetCurrentGameLanguage());
    }

    [Fact]
    public void MarkContentCorruptNeedsTheRunningAppInstalled()
    {
        Assert.True(Sdk().MarkContentCorrupt(false));
        // Sdk("481") changes only the running app id. The result flips to false because 481 has no
        // folder, even though the shared SDK was initialized as 480.
        Assert.False(Sdk("481").MarkContentCorrupt(false));
    }

    [Fact]
    public async Task AuthTicketForWebApiArrivesThroughTheCallbackLoop()
    {
        var response = await Sdk().GetAuthTicketForWebApiAsync("web-api", CancellationToken.None).WaitAsync(CallbackTimeout);

        Assert.Equal(Result.OK, response.Result);
        // Only the first TicketSize bytes are decoded. The ticket text is the app id, the persona
        // name and the identity joined by colons.
        Assert.Equal($"480:{User}:web-api", Encoding.UTF8.GetString(response.Ticket, 0, response.TicketSize));

        // A stopped loop polls no more, and a started one delivers what came in between.
        var dispatcher = Shared.Value.GetRequiredService<ICallbackDispatchingService>();
        // The loop is restarted within this test, so later tests still get callbacks from the
        // shared provider.
        dispatcher.StopLoop();
        var pending = Sdk().GetAuthTicketForWebApiAsync("resumed", CancellationToken.None);
        Assert.False(pending.Wait(TimeSpan.FromSeconds(1.5)));
        dispatcher.StartLoop();
        Assert.Equal(Result.OK, (await pending.WaitAsync(CallbackTimeout)).Result);
    }

    [Fact]
    public async Task EncryptedAppTicketArrivesAsACallResult()
    {
        var sdk = Sdk();

        var ticket = await sdk.GetEncryptedAuthSessionTicketAsync("backend", CancellationToken.None).WaitAsync(CallbackTimeout);
        Assert.Equal($"480:{User}:backend", Encoding.UTF8.GetString(ticket));

        // An empty identity makes the request fail with InvalidParam, and the exception message
        // names that result.
        var error = await Assert.ThrowsAsync<Exception>(() => sdk.GetEncryptedAuthSessionTicketAsync("", CancellationToken.None).WaitAsync(CallbackTimeout));
        Assert.Contains(nameof(Result.InvalidParam), error.Message);

        // Left set when this test ends; the next Sdk call clears it.
        SetEnv("STEAM_STANDIN_IO_FAILURE", "1");
        await Assert.ThrowsAsync<Exception>(() => sdk.GetEncryptedAuthSessionTicketAsync("backend", CancellationToken.None).WaitAsync(CallbackTimeout));
    }

    [Fact]
    public void NetworkingIdentityReadsBackPrintsAndParses()
    {
        var bySteamId = new SteamNetworkingIdentity();
        // The same 64-bit number must read back unchanged and print with the steamid: prefix.
        bySteamId.SetSteamID(new SteamId(76561197960287930));
        Assert.Equal(new SteamId(76561197960287930), bySteamId.GetSteamID());
        AssertParsesBack(bySteamId, "steamid:76561197960287930");

        var byAddress = new SteamNetworkingIdentity();
        byAddress.SetIPv4Addr(0x7F000001, 27015);
        Assert.Equal(0x7F000001u, byAddress.GetIPv4());
        Assert.Equal(0ul, byAddress.GetSteamID64());
        AssertParsesBack(byAddress, "ip:127.0.0.1:27015");

        var byXboxId = new SteamNetworkingIdentity();
        Assert.True(byXboxId.SetXboxPairwiseID("pairwise-1"));
        AssertParsesBack(byXboxId, "xboxpairwise:pairwise-1");
        // A 33-character id is refused, while the 10-character one above was accepted.
        Assert.False(byXboxId.SetXboxPairwiseID(new string('x', 33)));

        // After Clear the identity counts as invalid, and text that cannot be parsed returns
        // false.
        byXboxId.Clear();
        Assert.True(byXboxId.IsInvalid());
        Assert.False(byXboxId.ParseString("nonsense"));
    }

    /// <summary>
    /// Round-trips an identity: its text must match the expected form, and parsing that text must
    /// give an identity equal to the original.
    /// </summary>
    private static void AssertParsesBack(SteamNetworkingIdentity identity, string expected)
    {
        identity.ToString(out var text);
        Assert.Equal(expected, text);

        var parsed = new SteamNetworkingIdentity();
        Assert.True(parsed.ParseString(text));
        Assert.True(parsed.Equals(identity));
    }

    [Fact]
    public void ApiContextManagesPipesUsersAndInterfaces()
    {
        Sdk();
        // Sdk() is called only for its effects: it sets the environment and forces the shared
        // Initialize that Get requires.
        var context = Shared.Value.GetRequiredService<ISteamApiContextProvider>().Get();

        var pipe = context.CreateSteamPipe();
        Assert.NotEqual((SteamUserId)0, context.ConnectToGlobalUser(pipe));
        Assert.True(context.ReleaseSteamPipe(pipe));
        // A second release of the same pipe must fail.
        Assert.False(context.ReleaseSteamPipe(pipe));

        var localUser = context.CreateLocalUser(out var localPipe, AccountType.Individual);
        Assert.NotEqual((SteamUserId)0, localUser);
        Assert.NotEqual(pipe, localPipe);
        Assert.NotEqual(IntPtr.Zero, context.GetISteamUser(localUser, localPipe, "SteamUser023"));
        // An unknown version yields a zero pointer rather than an exception.
        Assert.Equal(IntPtr.Zero, context.GetISteamUser(localUser, localPipe, "SteamUser999"));
        Assert.NotEqual(IntPtr.Zero, context.SteamController);
    }

    [Fact]
    public void InitializeAndCallsFailUntilTheClientRuns()
    {
        Sdk();
        // A separate provider gives an SDK that was never initialized, so its failures leave the
        // shared instance untouched.
        using var provider = NewProvider();
        var sdk = provider.GetRequiredService<ISteamSdk>();

        var notInitialized = Assert.Throws<Exception>(() => sdk.GetPersonaName());
        Assert.Equal("Steam SDK is not initialized!", notInitialized.Message);

        SetEnv("SteamAppId", null);
        // With SteamAppId unset, Initialize throws ArgumentException.
        Assert.Throws<ArgumentException>(() => sdk.Initialize());

        SetEnv("SteamAppId", "480");
        SetEnv("STEAM_STANDIN_USER", null);
        // With no signed-in user configured, Initialize reports that Steam is not running, and the
        // SDK stays uninitialized.
        var notRunning = Assert.Throws<Exception>(() => sdk.Initialize());
        Assert.Contains("Steam is not running", notRunning.Message);
        Assert.False(sdk.IsInitialized);
    }
}
