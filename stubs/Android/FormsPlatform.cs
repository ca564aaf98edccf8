// Stand-in for Xamarin.Forms.Platform.Android (FormsAppCompatActivity, Forms.Init/SetFlags): a headless
// platform for Xamarin.Forms 5. Forms.Init installs Device.PlatformServices (the phone's UI thread, a
// ticker whose animations end at once, named sizes, timers, the app's assemblies), Device.Info and
// Device.Idiom from the phone's screen, and the system resources Application needs. No renderer draws
// anything: the phone shows the pages as text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.StandIn;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }
        public static Context Context { get; private set; }

        public static void SetFlags(params string[] flags)
        {
            Device.SetFlags(flags);
        }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            var metrics = activity.Resources.DisplayMetrics;
            Device.PlatformServices = new Platform.Android.AndroidPlatformServices(activity.GetType().Assembly);
            Device.Info = new Platform.Android.AndroidDeviceInfo(metrics);
            // As on Android: a smallest width of 600dp or more is a tablet.
            Device.SetIdiom(activity.Resources.Configuration.SmallestScreenWidthDp >= 600 ? TargetIdiom.Tablet : TargetIdiom.Phone);
            Device.SetFlowDirection(FlowDirection.LeftToRight);
            DependencyService.Register<ISystemResourcesProvider, Platform.Android.ResourcesProvider>();
            // An empty list registers no renderers, unlike the real platform, which gathers the
            // renderers exported by the app's assemblies; nothing is ever drawn.
            Registrar.RegisterAll(new Type[0]);
            IsInitialized = true;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        Application application;
        bool avviata, inPausa;

        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>The app's MainPage becomes the phone's screen; its alerts are shown by the phone.</summary>
        protected void LoadApplication(Application application)
        {
            this.application = application ?? throw new ArgumentNullException(nameof(application));
            Application.SetCurrentApplication(application);
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (pagina, alert) =>
            {
                PhoneDevice.Line("alert: " + alert.Title + " - " + alert.Message + " [" + string.Join("/", new[] { alert.Accept, alert.Cancel }.Where(b => b != null)) + "]");
                // the user closes the dialog with its last button
                alert.SetResult(alert.Accept != null && alert.Cancel == null);
            });
        }

        /// <summary>The first resume starts the app; a resume after a pause resumes it.</summary>
        protected override void OnResume()
        {
            base.OnResume();
            if (!avviata)
            {
                avviata = true;
                application?.SendStart();
            }
            else if (inPausa)
            {
                inPausa = false;
                application?.SendResume();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            if (avviata && !inPausa)
            {
                inPausa = true;
                application?.SendSleep();
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }

    class AndroidDeviceInfo : DeviceInfo
    {
        readonly global::Android.Util.DisplayMetrics metrics;

        public AndroidDeviceInfo(global::Android.Util.DisplayMetrics metrics)
        {
            this.metrics = metrics;
            // The orientation is set once from the metrics handed to Forms.Init and does not
            // follow later rotations the way the real platform does.
            CurrentOrientation = metrics.HeightPixels >= metrics.WidthPixels ? DeviceOrientation.Portrait : DeviceOrientation.Landscape;
        }

        public override Size PixelScreenSize => new Size(metrics.WidthPixels, metrics.HeightPixels);
        public override Size ScaledScreenSize => new Size(metrics.WidthPixels / metrics.Density, metrics.HeightPixels / metrics.Density);
        public override double ScalingFactor => metrics.Density;
    }

    class ResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var risorse = new ResourceDictionary();
            foreach (var (chiave, dimensione) in new[] {
                (Device.Styles.TitleStyleKey, 24.0), (Device.Styles.SubtitleStyleKey, 16.0), (Device.Styles.BodyStyleKey, 14.0),
                (Device.Styles.CaptionStyleKey, 12.0), (Device.Styles.ListItemTextStyleKey, 16.0), (Device.Styles.ListItemDetailTextStyleKey, 14.0) })
            {
                var stile = new Style(typeof(Label));
                stile.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = dimensione });
                risorse[chiave] = stile;
            }
            return risorse;
        }
    }

    /// <summary>The ticker of a phone whose system animations are off: an animation jumps to its end.</summary>
    class AndroidTicker : Ticker
    {
        bool attivo;

        public override bool SystemEnabled => false;

        protected override void EnableTimer()
        {
            attivo = true;
            new Handler(Looper.MainLooper).Post(Segnala);
        }

        protected override void DisableTimer()
        {
            attivo = false;
        }

        void Segnala()
        {
            if (!attivo)
                return;
            // int.MaxValue as the time sent moves every running animation straight to its end in
            // one tick; another tick is posted only while the timer is still on.
            SendSignals(int.MaxValue);
            if (attivo)
                new Handler(Looper.MainLooper).Post(Segnala);
        }
    }

    class AndroidPlatformServices : IPlatformServices
    {
        static readonly HttpClient client = new HttpClient();
        readonly Assembly[] assemblies;

        public AndroidPlatformServices(Assembly appAssembly)
        {
            // The app's assembly and every assembly it references, loaded as it loads them.
            var trovate = new List<Assembly> { typeof(AndroidPlatformServices).Assembly };
            var coda = new Queue<Assembly>(new[] { appAssembly });
            while (coda.Count > 0)
            {
                Assembly a = coda.Dequeue();
                if (trovate.Contains(a) && a != trovate[0])
                    continue;
                if (!trovate.Contains(a))
                    trovate.Add(a);
                foreach (AssemblyName nome in a.GetReferencedAssemblies())
                {
                    try
                    {
                        Assembly r = Assembly.Load(nome);
                        if (!trovate.Contains(r))
                            coda.Enqueue(r);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            assemblies = trovate.ToArray();
        }

        public bool IsInvokeRequired => Looper.MyLooper() != Looper.MainLooper;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Fixed at Light; the real platform follows the phone's dark mode setting, and
        /// GetNamedColor below always gives Color.Default for any name.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => new Handler(Looper.MainLooper).Post(action);

        public Ticker CreateTicker() => new AndroidTicker();

        public Assembly[] GetAssemblies() => assemblies;

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }

        /// <summary>Android's sizes in sp.</summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            // Fixed values: the element type, useOldSizes and the phone's FontScale are all
            // ignored, while the real platform can vary sizes with these.
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            HttpResponseMessage risposta = await client.GetAsync(uri, cancellationToken).ConfigureAwait(false);
            return risposta.IsSuccessStatusCode ? await risposta.Content.ReadAsStreamAsync().ConfigureAwait(false) : null;
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new IsolatedStorage();

        public void OpenUriAction(Uri uri)
        {
            global::Android.App.Application.Context.StartActivity(new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(uri.OriginalString)));
        }

        /// <summary>Calls back on the UI thread after each interval while the callback returns true.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => new Handler(Looper.MainLooper).Post(() =>
            {
                if (callback())
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                else
                    timer.Dispose();
            }), null, interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication()
        {
            PhoneDevice.Line("app quits");
        }

        /// <summary>No native view measures itself here: a line of text, within the constraints.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            return new SizeRequest(new Size(Math.Min(widthConstraint, 100), Math.Min(heightConstraint, 20)));
        }
    }

    /// <summary>The app's isolated storage: files/.config/.isolated-storage in its data folder.</summary>
    class IsolatedStorage : IIsolatedStorageFile
    {
        static string Percorso(string path) => Path.Combine(PhoneDevice.DataDir, "files", ".config", ".isolated-storage", path);

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Percorso(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Percorso(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Percorso(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTime(Percorso(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            return Task.FromResult<Stream>(new FileStream(Percorso(path), mode, access, share));
        }
    }
}
