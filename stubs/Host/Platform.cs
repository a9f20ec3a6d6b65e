// Stand-in for what a phone's platform project gives Xamarin.Forms (Forms.Init): the platform
// services, system resources and device information, and the main thread as a loop that runs
// posted work and knows when the app is idle.
using System.Collections.Concurrent;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DalriVik.Host
{
    // The main thread: posted work, timer ticks and await continuations run here one at a time.
    // Async void methods (the app's loaders and handlers) count as work in progress.
    public class MainLoop : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        int operations;

        public Thread Thread { get; set; } = Thread.CurrentThread;
        public Action AfterEachStep { get; set; }

        public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));
        public override void Send(SendOrPostCallback d, object state) => d(state);
        /// <summary>
        /// The base SynchronizationContext does nothing on these two calls; here they count the
        /// async void methods still running, and RunUntilIdle waits until that count is back to
        /// zero.
        /// </summary>
        public override void OperationStarted() => Interlocked.Increment(ref operations);
        public override void OperationCompleted() => Interlocked.Decrement(ref operations);
        public override SynchronizationContext CreateCopy() => this;

        // Runs the posted work until nothing is queued and no async void is in progress.
        public bool RunUntilIdle(TimeSpan timeout)
        {
            var previous = Current;
            SetSynchronizationContext(this);
            Thread = Thread.CurrentThread;
            var end = DateTime.UtcNow + timeout;
            try
            {
                while (true)
                {
                    if (queue.TryTake(out var work, 20))
                    {
                        work();
                        AfterEachStep?.Invoke();
                    }
                    else if (Volatile.Read(ref operations) <= 0)
                        return true;
                    if (DateTime.UtcNow > end)
                        return false;
                }
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }
    }

    public class PhonePlatform : IPlatformServices
    {
        readonly MainLoop loop;

        public PhonePlatform(MainLoop loop, string runtimePlatform)
        {
            this.loop = loop;
            RuntimePlatform = runtimePlatform;
        }

        public bool IsInvokeRequired => Thread.CurrentThread != loop.Thread;
        public string RuntimePlatform { get; }
        /// <summary>
        /// Always Light in this stub, unlike a platform, which reports the system's light or dark
        /// setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => loop.Post(_ => action(), null);

        // Ticks on a timer thread, runs the callback on the main thread, and stops once it says false.
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => loop.Post(__ =>
            {
                if (timer != null && !callback())
                {
                    timer.Dispose();
                    timer = null;
                }
            }, null), null, interval, interval);
        }

        public Ticker CreateTicker() => new PhoneTicker(loop);
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        /// <summary>
        /// Every named color gives Color.Default in this stub, where a platform looks the name up
        /// among its system colors.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10,
            NamedSize.Small => 12,
            NamedSize.Large => 20,
            NamedSize.Title => 24,
            _ => 14
        };

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => await new HttpClient().GetStreamAsync(uri, cancellationToken);
        public IIsolatedStorageFile GetUserStoreForApplication() => new PhoneStorage();
        /// <summary>
        /// Only prints the address in this stub, unlike a platform, which hands it to the browser
        /// or another app; QuitApplication below likewise only prints instead of closing the app.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine("browser: open " + uri);
        public void QuitApplication() => Console.WriteLine("app: quit");
        /// <summary>
        /// Every native view measures at most 100 by 20 here, whatever it contains, where a
        /// platform measures the native control itself.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(Math.Min(widthConstraint, 100), Math.Min(heightConstraint, 20)));
    }

    class PhoneTicker : Ticker
    {
        readonly MainLoop loop;
        Timer timer;

        public PhoneTicker(MainLoop loop)
        {
            this.loop = loop;
        }

        protected override void EnableTimer() => timer = new Timer(_ => loop.Post(__ => SendSignals(), null), null, 16, 16);
        protected override void DisableTimer() => timer?.Dispose();
    }

    // The app's own storage (the image cache) in a folder of the temporary directory.
    class PhoneStorage : IIsolatedStorageFile
    {
        static readonly string root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dalrivik-storage")).FullName;

        static string full(string path) => Path.Combine(root, path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(full(path)));
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(full(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(full(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(full(path))));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(new FileStream(full(path), mode, access));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(full(path), mode, access, share));
    }

    public class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    public class PhoneDeviceInfo : Xamarin.Forms.Internals.DeviceInfo
    {
        public override Size PixelScreenSize => new Size(App.ScreenWidth * 2.625, App.ScreenHeight * 2.625);
        public override Size ScaledScreenSize => new Size(App.ScreenWidth, App.ScreenHeight);
        public override double ScalingFactor => 2.625;
    }
}
