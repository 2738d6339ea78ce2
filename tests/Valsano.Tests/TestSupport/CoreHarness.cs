/*
 * Joins the core storage, settings, location and challenge managers over a new temporary folder,
 * raw assets read from the source tree, and a REST client that answers every request with 503. The
 * constructor wires them in dependency order: storage, settings, API, then the location manager,
 * whose load finishes before the challenge factory and challenge manager that take it are built.
 * RunnerBuilder assembles a runner's history, and Build turns it into challenges and picks one by
 * name.
 */
using System.Net;
using System.Net.Http;
using Valsano.Common;
using Valsano.Core.Api;
using Valsano.Core.Factories;
using Valsano.Core.Framework;
using Valsano.Core.Loaders;
using Valsano.Core.Managers;
using Valsano.Data;

namespace Valsano.Tests.TestSupport;

/// <summary>
/// Core's managers joined as the app joins them: file storage in a fresh folder, the app's bundled
/// events.json, and an API whose every call fails, so only bundled data is loaded.
/// </summary>
public sealed class CoreHarness
{
    /// <summary>
    /// Each harness instance creates its own new temporary subdirectory, so one harness's stored
    /// files are not seen by another.
    /// </summary>
    public string Folder { get; } = Directory.CreateTempSubdirectory("valsano-tests").FullName;
    public FileStorage Storage { get; }
    public ValsanoSettingsManager SettingsManager { get; }
    public ValsanoLocationManager LocationManager { get; }
    public ValsanoChallengeFactory ChallengeFactory { get; }
    public ValsanoChallengeManager ChallengeManager { get; }

    public CoreHarness()
    {
        Storage = new FileStorage(new FolderStorageLocation(Folder));
        SettingsManager = new ValsanoSettingsManager(Storage);
        var api = new ValsanoApi(new UnreachableRestClient(), null);
        LocationManager = new ValsanoLocationManager(new RawAssetLoader(), api, Storage, new LocationLoader());
        // Load is blocked on here so the locations are read before the challenge factory and
        // challenge manager, which take LocationManager, are constructed.
        LocationManager.Load().GetAwaiter().GetResult();
        ChallengeFactory = new ValsanoChallengeFactory(LocationManager);
        ChallengeManager = new ValsanoChallengeManager(ChallengeFactory, SettingsManager, Storage, LocationManager, api);
    }

    /// <summary>
    /// Builds every core challenge for the runner, as the app does after loading a profile.
    /// </summary>
    public ValsanoChallenge Build(ValsanonerDetailed runner, string challengeName)
    {
        // Challenges are rebuilt on each call. Single throws if no challenge, or more than one,
        // has the given name.
        ChallengeManager.BuildChallenges(runner).GetAwaiter().GetResult();
        return ChallengeManager.AllChallenges.Single(x => x.Name == challengeName);
    }

    public static string RawAsset(string name)
    {
        // Assets are read from the Valsano/Resources/Raw folder under the repository root found by
        // RepositoryRoot, not from the test build output.
        return File.ReadAllText(Path.Combine(RepositoryRoot(), "Valsano", "Resources", "Raw", name));
    }

    /// <summary>
    /// Walks up from the test binary folder until it reaches one that holds Valsano.sln. If no
    /// ancestor holds it, GetDirectoryName eventually returns null at the root, and the next
    /// Path.Combine throws.
    /// </summary>
    public static string RepositoryRoot()
    {
        var folder = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(folder, "Valsano.sln")))
        {
            folder = Path.GetDirectoryName(folder)!;
        }

        return folder;
    }

    private sealed class FolderStorageLocation(string folder) : IStorageLocation
    {
        public string GetLocalStorageFolder() => folder;
    }

    private sealed class RawAssetLoader : IAssetLoader
    {
        public Task<string> Load(string filename) => Task.FromResult(RawAsset(filename));
    }

    private sealed class UnreachableRestClient : IRestClient
    {
        /// <summary>
        /// Each call returns a new 503 response whose content is an empty string, so a caller that
        /// reads the body gets empty text rather than no content.
        /// </summary>
        private static Task<HttpResponseMessage> Unavailable() =>
            Task.FromResult(new HttpResponseMessage(HttpStatusCode.ServiceUnavailable) { Content = new StringContent(string.Empty) });

        public Task<HttpResponseMessage> Get(string url, Dictionary<string, string> headers) => Unavailable();
        public Task<HttpResponseMessage> Post(string url, HttpContent content, Dictionary<string, string> headers) => Unavailable();
        public Task<HttpResponseMessage> Put(string url, HttpContent content, Dictionary<string, string> headers) => Unavailable();
        public Task<HttpResponseMessage> Delete(string url, Dictionary<string, string> headers) => Unavailable();
    }
}

/// <summary>
/// Runs and volunteering for a test runner, added oldest first and kept newest first as the API
/// gives them.
/// </summary>
public sealed class RunnerBuilder
{
    /// <summary>
    /// The same runner instance is filled by every call and returned by Build.
    /// </summary>
    private readonly ValsanonerDetailed _runner = new() { Id = "1234", Name = "Test Runner" };

    public RunnerBuilder Run(string name, string shortName, string date, string time = "25:00", int runNumber = 1, int position = 10, EventType eventType = EventType.Valsano)
    {
        // Insert at index 0 puts the most recently added run first. For example, adding a run
        // dated 2024-01-01 and then one dated 2024-01-08 leaves the 2024-01-08 run at index 0. The
        // date is parsed with the invariant culture, and the time goes through ParseTimeString.
        _runner.AllValsanos.Insert(0, new ValsanonerRecentSummary
        {
            Name = name,
            ShortName = shortName,
            Date = DateTime.Parse(date, System.Globalization.CultureInfo.InvariantCulture),
            Time = time.ParseTimeString(),
            RunNumber = runNumber,
            OverallPosition = position,
            EventType = eventType
        });
        return this;
    }

    public RunnerBuilder Volunteer(string name, string shortName, string date, string role = "Timekeeper", int runNumber = 1, int eventId = 1)
    {
        // Volunteering is also inserted at the front, so the last call made ends up first in the
        // list, as with Run.
        _runner.VolunteerSummariesDetailed.Insert(0, new VolunteerSummary
        {
            EventId = eventId,
            EventName = name,
            EventShortName = shortName,
            Date = DateTime.Parse(date, System.Globalization.CultureInfo.InvariantCulture),
            RoleName = role,
            RunNumber = runNumber
        });
        return this;
    }

    /// <summary>
    /// Returns the builder's own instance rather than a copy, so Run or Volunteer calls made after
    /// Build still change the runner the caller holds.
    /// </summary>
    public ValsanonerDetailed Build() => _runner;
}
