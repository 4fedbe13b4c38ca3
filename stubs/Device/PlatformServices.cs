// Part of stubs/Device, the stand-in for the phone: the platform services Xamarin.Forms asks a
// phone for, answered by this machine as an Android phone would.
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ObmeVo.Device
{
    class PlatformServices : IPlatformServices, ISystemResourcesProvider
    {
        static readonly HttpClient Http = new HttpClient();
        readonly MainThread _main;
        readonly Action<string> _print;

        public PlatformServices(MainThread main, Action<string> print)
        {
            _main = main;
            _print = print;
        }

        public bool IsInvokeRequired => Thread.CurrentThread != _main.Thread;
        public string RuntimePlatform => Xamarin.Forms.Device.Android;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => _main.Post(_ => action(), null);

        /// <summary>
        /// The ticker made here never sends a signal, since its EnableTimer and DisableTimer bodies
        /// are empty, so Xamarin.Forms animations get no frames, unlike Android's ticker, which
        /// ticks with the display.
        /// </summary>
        public Ticker CreateTicker() => new NoTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", "").ToLowerInvariant();
        }

        /// <summary>
        /// Micro, Medium and every other size give 14, and targetElementType and useOldSizes are
        /// ignored, unlike Android, where these change the size returned.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size == NamedSize.Large ? 22 : size == NamedSize.Small ? 12 : 14;

        public Color GetNamedColor(string name) => Color.Default;

        /// <summary>
        /// The cancellation token is ignored: cancelling does not stop the download.
        /// </summary>
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Http.GetStreamAsync(uri);

        public IIsolatedStorageFile GetUserStoreForApplication() => new AppStorage();

        /// <summary>
        /// Only prints the address; Android would hand it to another app to open.
        /// </summary>
        public void OpenUriAction(Uri uri) => _print($"open {uri}");

        /// <summary>
        /// The callback runs on the main thread until it answers false.
        /// </summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => _main.Post(__ =>
            {
                if (!callback())
                    timer.Dispose();
            }, null), null, interval, interval);
        }

        /// <summary>
        /// Only prints a line; the app keeps running, unlike Android, where the activity is closed.
        /// </summary>
        public void QuitApplication() => _print("the app quits");

        /// <summary>
        /// No renderer measures here: every view asks for the size of a line of text.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 20));

        public IResourceDictionary GetSystemResources() => new ResourceDictionary();

        /// <summary>
        /// The app's own storage (Xamarin.Forms caches downloaded images there): a folder under
        /// this machine's temporary folder.
        /// </summary>
        class AppStorage : IIsolatedStorageFile
        {
            static readonly string Root = Path.Combine(Path.GetTempPath(), "obmevo-app-storage");

            static string Full(string path) => Path.Combine(Root, path);

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Full(path)));
                return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
            }
        }

        class NoTicker : Ticker
        {
            protected override void EnableTimer() { }
            protected override void DisableTimer() { }
        }
    }

    class PhoneInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }
}
