// The phone's stand-in: the device services that the app calls, installed through the setters
// that MAUI keeps for each platform, and a dispatcher that runs work in order on one thread.
using System.Collections.Concurrent;
using System.Reflection;
using System.Text.Json;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace Valsano.Host;

/// <summary>
/// Installs host versions of MAUI's device services through each service's static setter, reached
/// by reflection, and a dispatcher that runs work at once on the app's own thread and posts it
/// there from any other. Calls to open, share, copy or mail are only written as text into the
/// Opened queue. Preferences and secure storage share one JSON file in the data folder.
/// </summary>
public static class DeviceServices
{
    /// <summary>
    /// What the app asked the phone to open, share or copy, for the screen printer.
    /// </summary>
    public static ConcurrentQueue<string> Opened { get; } = new();

    /// <summary>
    /// Installs every device service; preferences and secure storage are kept in a file of the data
    /// folder, and the app's bundled files are read from the raw assets folder.
    /// </summary>
    public static void Install(string dataFolder, string rawAssetsFolder, Location position)
    {
        Directory.CreateDirectory(dataFolder);
        // The app keeps its own files in the local application data folder, which is this one.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataFolder);
        var settings = new SettingsFile(Path.Combine(dataFolder, "preferences.json"));

        DispatcherProvider.SetCurrent(new HostDispatcher());
        Set(typeof(Preferences), "SetDefault", settings);
        Set(typeof(SecureStorage), "SetDefault", new HostSecureStorage(settings));
        Set(typeof(FileSystem), "SetCurrent", new HostFileSystem(dataFolder, rawAssetsFolder));
        Set(typeof(AppInfo), "SetCurrent", new HostAppInfo());
        Set(typeof(DeviceInfo), "SetCurrent", new HostDeviceInfo());
        Set(typeof(Connectivity), "SetCurrent", new HostConnectivity());
        Set(typeof(Geolocation), "SetDefault", new HostGeolocation(position));
        Set(typeof(Browser), "SetDefault", new HostBrowser());
        Set(typeof(Launcher), "SetDefault", new HostLauncher());
        Set(typeof(Map), "SetDefault", new HostMap());
        Set(typeof(Share), "SetDefault", new HostShare());
        Set(typeof(Clipboard), "SetDefault", new HostClipboard());
        Set(typeof(Email), "SetDefault", new HostEmail());
        Set(typeof(AppActions), "SetCurrent", new HostAppActions());
    }

    private static void Set(Type essential, string setter, object implementation)
    {
        essential.GetMethod(setter, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)!
            .Invoke(null, new[] { implementation });
    }

    /// <summary>
    /// Runs dispatched work at once when it comes from the app's own thread, as a UI thread would.
    /// </summary>
    private sealed class HostDispatcher : IDispatcher, IDispatcherProvider
    {
        public bool IsDispatchRequired => UiThread.Current?.IsCurrent == false;

        public IDispatcher GetForCurrentThread() => this;

        public bool Dispatch(Action action)
        {
            if (IsDispatchRequired)
            {
                UiThread.Current.Post(_ => action(), null);
            }
            else
            {
                action();
            }

            return true;
        }

        public bool DispatchDelayed(TimeSpan delay, Action action)
        {
            Task.Delay(delay).ContinueWith(_ => Dispatch(action));
            return true;
        }

        public IDispatcherTimer CreateTimer() => new HostTimer();
    }

    private sealed class HostTimer : IDispatcherTimer
    {
        private Timer _timer;

        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; }
        public bool IsRunning => _timer != null;
        public event EventHandler Tick;

        public void Start() => _timer = new Timer(_ => Dispatcher.Dispatch(() => Tick?.Invoke(this, EventArgs.Empty)), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);

        private static IDispatcher Dispatcher => DispatcherProvider.Current.GetForCurrentThread();

        public void Stop()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }

    /// <summary>
    /// Preferences kept as JSON text by key in one file.
    /// </summary>
    private sealed class SettingsFile : IPreferences
    {
        private readonly string _path;
        private readonly Dictionary<string, string> _values;

        public SettingsFile(string path)
        {
            _path = path;
            _values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new();
        }

        public bool ContainsKey(string key, string sharedName = null) => _values.ContainsKey(Key(key, sharedName));

        public void Remove(string key, string sharedName = null)
        {
            _values.Remove(Key(key, sharedName));
            Save();
        }

        /// <summary>
        /// The shared name is ignored, so every key is removed, including those kept for secure
        /// storage. MAUI's Preferences.Clear with a shared name empties only that container.
        /// </summary>
        public void Clear(string sharedName = null)
        {
            _values.Clear();
            Save();
        }

        public void Set<T>(string key, T value, string sharedName = null)
        {
            _values[Key(key, sharedName)] = JsonSerializer.Serialize(value);
            Save();
        }

        public T Get<T>(string key, T defaultValue, string sharedName = null)
        {
            return _values.TryGetValue(Key(key, sharedName), out var value) ? JsonSerializer.Deserialize<T>(value) : defaultValue;
        }

        private static string Key(string key, string sharedName) => sharedName == null ? key : $"{sharedName}/{key}";

        private void Save() => File.WriteAllText(_path, JsonSerializer.Serialize(_values));
    }

    /// <summary>
    /// Values go as plain JSON into the preferences file, under keys that begin with "secure/".
    /// MAUI's SecureStorage keeps them in the platform's keychain or keystore.
    /// </summary>
    private sealed class HostSecureStorage(SettingsFile settings) : ISecureStorage
    {
        private const string SharedName = "secure";

        public Task<string> GetAsync(string key) => Task.FromResult(settings.Get<string>(key, null, SharedName));

        public Task SetAsync(string key, string value)
        {
            settings.Set(key, value, SharedName);
            return Task.CompletedTask;
        }

        public bool Remove(string key)
        {
            var found = settings.ContainsKey(key, SharedName);
            settings.Remove(key, SharedName);
            return found;
        }

        public void RemoveAll() => settings.Clear(SharedName);
    }

    private sealed class HostFileSystem(string dataFolder, string rawAssetsFolder) : IFileSystem
    {
        public string CacheDirectory => Directory.CreateDirectory(Path.Combine(dataFolder, "cache")).FullName;

        public string AppDataDirectory => dataFolder;

        public Task<Stream> OpenAppPackageFileAsync(string filename) => Task.FromResult<Stream>(File.OpenRead(Path.Combine(rawAssetsFolder, filename)));

        public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(File.Exists(Path.Combine(rawAssetsFolder, filename)));
    }

    private sealed class HostAppInfo : IAppInfo
    {
        public string PackageName => "com.valsano.app";
        public string Name => "Valsano";
        public string VersionString => typeof(Valsano.App).Assembly.GetName().Version!.ToString(3);
        public Version Version => typeof(Valsano.App).Assembly.GetName().Version!;
        public string BuildString => Version.Revision.ToString();
        public void ShowSettingsUI() => Opened.Enqueue("settings");
        public AppTheme RequestedTheme => AppTheme.Light;
        public AppPackagingModel PackagingModel => AppPackagingModel.Unpackaged;
        public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
    }

    private sealed class HostDeviceInfo : IDeviceInfo
    {
        public string Model => "Host";
        public string Manufacturer => "Valsano";
        public string Name => "Host";
        public string VersionString => Environment.OSVersion.VersionString;
        public Version Version => Environment.OSVersion.Version;
        public DevicePlatform Platform => DevicePlatform.Create("Host");
        public DeviceIdiom Idiom => DeviceIdiom.Phone;
        public DeviceType DeviceType => DeviceType.Virtual;
    }

    private sealed class HostConnectivity : IConnectivity
    {
        public IEnumerable<ConnectionProfile> ConnectionProfiles => new[] { ConnectionProfile.Ethernet };
        /// <summary>
        /// Access is always reported as Internet over Ethernet, and ConnectivityChanged never
        /// fires, whatever the host's real network does.
        /// </summary>
        public NetworkAccess NetworkAccess => NetworkAccess.Internet;
        public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged { add { } remove { } }
    }

    /// <summary>
    /// Every lookup returns the fixed position given to Install. Foreground listening never starts,
    /// and no location events are raised, unlike MAUI, which reads the device's sensors.
    /// </summary>
    private sealed class HostGeolocation(Location position) : IGeolocation
    {
        public bool IsListeningForeground => false;
        public bool IsEnabled => true;
        public event EventHandler<GeolocationLocationChangedEventArgs> LocationChanged { add { } remove { } }
        public event EventHandler<GeolocationListeningFailedEventArgs> ListeningFailed { add { } remove { } }
        public Task<Location> GetLastKnownLocationAsync() => Task.FromResult(position);
        public Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken) => Task.FromResult(position);
        public Task<bool> StartListeningForegroundAsync(GeolocationListeningRequest request) => Task.FromResult(false);
        public void StopListeningForeground() { }
    }

    private sealed class HostBrowser : IBrowser
    {
        public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options)
        {
            Opened.Enqueue($"browser {uri}");
            return Task.FromResult(true);
        }
    }

    private sealed class HostLauncher : ILauncher
    {
        public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);

        public Task<bool> OpenAsync(Uri uri)
        {
            Opened.Enqueue($"launch {uri}");
            return Task.FromResult(true);
        }

        public Task<bool> OpenAsync(OpenFileRequest request)
        {
            Opened.Enqueue($"launch {request.File?.FullPath}");
            return Task.FromResult(true);
        }

        public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);
    }

    private sealed class HostMap : IMap
    {
        public Task OpenAsync(double latitude, double longitude, MapLaunchOptions options)
        {
            Opened.Enqueue($"map {latitude},{longitude}");
            return Task.CompletedTask;
        }

        public Task OpenAsync(Placemark placemark, MapLaunchOptions options)
        {
            Opened.Enqueue($"map {placemark}");
            return Task.CompletedTask;
        }

        public async Task<bool> TryOpenAsync(double latitude, double longitude, MapLaunchOptions options)
        {
            await OpenAsync(latitude, longitude, options);
            return true;
        }

        public async Task<bool> TryOpenAsync(Placemark placemark, MapLaunchOptions options)
        {
            await OpenAsync(placemark, options);
            return true;
        }
    }

    private sealed class HostShare : IShare
    {
        public Task RequestAsync(ShareTextRequest request)
        {
            Opened.Enqueue($"share {request.Title} {request.Text} {request.Uri}".TrimEnd());
            return Task.CompletedTask;
        }

        public Task RequestAsync(ShareFileRequest request)
        {
            Opened.Enqueue($"share {request.File?.FullPath}");
            return Task.CompletedTask;
        }

        public Task RequestAsync(ShareMultipleFilesRequest request)
        {
            Opened.Enqueue($"share {string.Join(", ", request.Files.Select(x => x.FullPath))}");
            return Task.CompletedTask;
        }
    }

    private sealed class HostClipboard : IClipboard
    {
        /// <summary>
        /// The text lives only in this object and is never placed on the host's system clipboard,
        /// unlike MAUI's Clipboard.
        /// </summary>
        private string _text;

        public bool HasText => _text != null;
        public event EventHandler<EventArgs> ClipboardContentChanged { add { } remove { } }

        public Task SetTextAsync(string text)
        {
            _text = text;
            Opened.Enqueue($"clipboard {text}");
            return Task.CompletedTask;
        }

        public Task<string> GetTextAsync() => Task.FromResult(_text);
    }

    private sealed class HostEmail : IEmail
    {
        public bool IsComposeSupported => true;

        public Task ComposeAsync(EmailMessage message)
        {
            Opened.Enqueue($"email {string.Join(", ", message.To)}");
            return Task.CompletedTask;
        }
    }

    private sealed class HostAppActions : IAppActions
    {
        public bool IsSupported => false;
        public event EventHandler<AppActionEventArgs> AppActionActivated { add { } remove { } }
        public Task<IEnumerable<AppAction>> GetAsync() => Task.FromResult(Enumerable.Empty<AppAction>());
        public Task SetAsync(IEnumerable<AppAction> actions) => Task.CompletedTask;
    }
}
