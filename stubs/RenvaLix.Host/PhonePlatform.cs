// Stand-in for the phone: the platform's part of Xamarin.Forms (a main thread with its message loop, timers,
// the browser) and the app's platform services (database, toasts, progress dialogs, log, version, certificate
// check), as the Android head of the app would give them.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using RenvaLix.Interfaces;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace RenvaLix.Host
{
    /// <summary>
    /// The main thread's message loop: async continuations, BeginInvokeOnMainThread and timers all run here, one
    /// at a time. RunUntilIdle runs it until nothing has happened for a while, no HTTP request is under way and no
    /// background work waits.
    /// </summary>
    public sealed class MainLoop : SynchronizationContext, IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        static readonly TimeSpan Quiet = TimeSpan.FromMilliseconds(600);
        static readonly TimeSpan Longest = TimeSpan.FromSeconds(30);

        readonly BlockingCollection<(SendOrPostCallback callback, object state)> queue = new();
        int requestsUnderWay;

        public MainLoop()
        {
            DiagnosticListener.AllListeners.Subscribe(this);
        }

        public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Current == this)
            {
                d(state);
                return;
            }
            using var done = new ManualResetEventSlim();
            Post(s => { try { d(s); } finally { done.Set(); } }, state);
            done.Wait();
        }

        public void RunUntilIdle(Action afterEach)
        {
            var started = Stopwatch.StartNew();
            var quiet = Stopwatch.StartNew();
            while (started.Elapsed < Longest)
            {
                if (queue.TryTake(out var item, 20))
                {
                    item.callback(item.state);
                    afterEach();
                    quiet.Restart();
                }
                else if (Volatile.Read(ref requestsUnderWay) > 0 || ThreadPool.PendingWorkItemCount > 0)
                    quiet.Restart();
                else if (quiet.Elapsed >= Quiet)
                    return;
            }
        }

        void IObserver<DiagnosticListener>.OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(this, name => name == "System.Net.Http.Request" || name == "System.Net.Http.Response");
        }

        void IObserver<KeyValuePair<string, object>>.OnNext(KeyValuePair<string, object> value) =>
            Interlocked.Add(ref requestsUnderWay, value.Key == "System.Net.Http.Request" ? 1 : -1);

        void IObserver<DiagnosticListener>.OnCompleted() { }
        void IObserver<DiagnosticListener>.OnError(Exception error) { }
        void IObserver<KeyValuePair<string, object>>.OnCompleted() { }
        void IObserver<KeyValuePair<string, object>>.OnError(Exception error) { }
    }

    class PhonePlatformServices : IPlatformServices
    {
        readonly MainLoop loop;

        public PhonePlatformServices(string runtimePlatform, MainLoop loop)
        {
            RuntimePlatform = runtimePlatform;
            this.loop = loop;
        }

        public string RuntimePlatform { get; }
        public bool IsInvokeRequired => SynchronizationContext.Current != loop;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => loop.Post(_ => action(), null);

        /// <summary>The running timers, kept here so that they are not collected.</summary>
        readonly HashSet<Timer> timers = new();

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => loop.Post(__ =>
            {
                if (callback())
                    return;
                timer.Dispose();
                lock (timers)
                    timers.Remove(timer);
            }, null), null, interval, interval);
            lock (timers)
                timers.Add(timer);
        }

        public void OpenUriAction(Uri uri) => Console.WriteLine("[browser] " + uri);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(input)));

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) =>
            size switch { NamedSize.Micro => 10, NamedSize.Small => 12, NamedSize.Large => 22, _ => 16 };

        public Color GetNamedColor(string name) => Color.Default;

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 20));

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new System.Net.Http.HttpClient().GetStreamAsync(uri, cancellationToken);

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        public Ticker CreateTicker() => new PhoneTicker(loop);

        public void QuitApplication() { }
    }

    class PhoneTicker : Ticker
    {
        readonly MainLoop loop;
        Timer timer;

        public PhoneTicker(MainLoop loop) { this.loop = loop; }

        protected override void EnableTimer() =>
            timer = new Timer(_ => loop.Post(__ => SendSignals(), null), null, 16, 16);

        protected override void DisableTimer() => timer?.Dispose();
    }

    class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    class PhoneSQLite : ISQLite
    {
        public SQLiteConnection GetConnection() => new SQLiteConnection(Path.Combine(PhoneSetup.DataFolder, "RenvaLix.db3"));
    }

    class PhoneToast : IToastHelper
    {
        public void Show(string message) => Console.WriteLine("[toast] " + message);
    }

    class PhoneProgressDialog : IProgressDialogHelper
    {
        public void Show(string message) => Console.WriteLine("[progress] " + message);

        public void Hide() { }
    }

    class PhoneLog : ILogHelper
    {
        public void WriteLine(string message) => Console.WriteLine("[log] " + message);
    }

    class PhoneVersion : IVersion
    {
        public string Version => typeof(App).Assembly.GetName().Version.ToString();
    }

    class PhoneConnection : INativeConnectionHelper
    {
        /// <summary>Installs the callback with the default checks in force: only a certificate without errors passes.</summary>
        public void SetServerValidationCallback() =>
            ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => errors == SslPolicyErrors.None;
    }

    public static class PhoneSetup
    {
        /// <summary>The phone's data folder: RENVALIX_DATA, else RenvaLixData under the working directory.</summary>
        public static string DataFolder => Environment.GetEnvironmentVariable("RENVALIX_DATA") ?? Path.Combine(Directory.GetCurrentDirectory(), "RenvaLixData");

        /// <summary>The platform's part, done before App is created.</summary>
        public static MainLoop Setup(string runtimePlatform)
        {
            Directory.CreateDirectory(DataFolder);
            var loop = new MainLoop();
            SynchronizationContext.SetSynchronizationContext(loop);
            Device.PlatformServices = new PhonePlatformServices(runtimePlatform, loop);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.Register<ISQLite, PhoneSQLite>();
            DependencyService.Register<IToastHelper, PhoneToast>();
            DependencyService.Register<IProgressDialogHelper, PhoneProgressDialog>();
            DependencyService.Register<ILogHelper, PhoneLog>();
            DependencyService.Register<IVersion, PhoneVersion>();
            DependencyService.Register<INativeConnectionHelper, PhoneConnection>();
            // Loads the renderer's assembly so that the Registrar finds its ExportRenderer.
            RuntimeHelpers.RunClassConstructor(typeof(Droid.CustomRenderer.CustomExtendedWebViewRenderer).TypeHandle);
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            return loop;
        }
    }
}
