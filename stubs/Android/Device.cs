// Stand-in for Android's package manager, resources/display metrics, build version, looper/handler,
// manifest permission names, calendar and media providers and location manager: only the members the
// app's Android head, its Droid classes and the plug-in stand-ins call. The values come from the phone.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml.Linq;
using Android.StandIn;

namespace Android.Content.PM
{
    public enum Permission
    {
        Granted = 0,
        Denied = -1,
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400,
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
    }

    [Flags]
    public enum PackageInfoFlags
    {
        None = 0,
    }

    public class PackageInfo
    {
        public string PackageName { get; internal set; }
        public string VersionName { get; internal set; }
        public int VersionCode { get; internal set; }
        public long LongVersionCode => VersionCode;
    }

    public class ResolveInfo
    {
    }

    public class PackageManager
    {
        internal static readonly PackageManager Instance = new PackageManager();

        /// <summary>
        /// pkgName is ignored; the answer comes from the phone's grants alone.
        /// </summary>
        public Permission CheckPermission(string permName, string pkgName)
        {
            return PhoneDevice.IsGranted(permName) ? Permission.Granted : Permission.Denied;
        }

        /// <summary>The app on the phone that answers the intent, or null.</summary>
        public ResolveInfo ResolveActivity(Android.Content.Intent intent, PackageInfoFlags flags)
        {
            return PhoneDevice.CanHandle(intent) ? new ResolveInfo() : null;
        }

        /// <summary>The installed package: its name and the version its manifest gives.</summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            XNamespace android = "http://schemas.android.com/apk/res/android";
            XElement manifest = XDocument.Load(PhoneDevice.ManifestPath).Root;
            return new PackageInfo {
                PackageName = PhoneDevice.PackageName,
                VersionCode = (int)manifest.Attribute(android + "versionCode"),
                VersionName = (string)manifest.Attribute(android + "versionName"),
            };
        }
    }
}

namespace Android.Util
{
    public class DisplayMetrics
    {
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
        public float Xdpi { get; set; }
        public float Ydpi { get; set; }
        public float Density { get; set; }
        public float ScaledDensity { get; set; }
    }
}

namespace Android.Content.Res
{
    public class Configuration
    {
        public float FontScale { get; set; } = 1f;
        public int SmallestScreenWidthDp { get; set; }

        public void SetToDefaults()
        {
            FontScale = 1f;
        }
    }

    public class Resources
    {
        internal static readonly Resources System = new Resources();

        /// <summary>The screen of the phone: a 5.2" 1080x1920 phone at 420 dpi, or with --tablet a 10" 1600x2560 tablet at 320 dpi.</summary>
        public Android.Util.DisplayMetrics DisplayMetrics
        {
            get
            {
                bool tablet = PhoneDevice.Tablet;
                float dpi = tablet ? 320f : 420f;
                return new Android.Util.DisplayMetrics {
                    WidthPixels = tablet ? 1600 : 1080,
                    HeightPixels = tablet ? 2560 : 1920,
                    Xdpi = dpi,
                    Ydpi = dpi,
                    Density = dpi / 160f,
                    ScaledDensity = dpi / 160f * PhoneDevice.FontScale,
                };
            }
        }

        /// <summary>
        /// Also rebuilt on every read, so setting its properties changes nothing. Only
        /// UpdateConfiguration stores a change.
        /// </summary>
        public Configuration Configuration
        {
            get
            {
                var m = DisplayMetrics;
                return new Configuration {
                    FontScale = PhoneDevice.FontScale,
                    SmallestScreenWidthDp = (int)(Math.Min(m.WidthPixels, m.HeightPixels) / m.Density),
                };
            }
        }

        /// <summary>
        /// Only the font scale is kept, and metrics is ignored. Android applies the whole
        /// configuration and the metrics.
        /// </summary>
        public void UpdateConfiguration(Configuration config, Android.Util.DisplayMetrics metrics)
        {
            PhoneDevice.FontScale = config.FontScale;
        }
    }
}

namespace Android.OS
{
    public enum BuildVersionCodes
    {
        M = 23,
        Tiramisu = 33,
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>The phone runs Android 13.</summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
        }
    }

    /// <summary>
    /// The message loop of a thread. The phone prepares the main looper on its UI thread and runs Loop()
    /// there; Handler.Post queues work to it. After each message the looper raises MessageDone (stand-in
    /// hook: the phone uses it to tell pages they appeared or disappeared, as the platform does).
    /// </summary>
    public sealed class Looper
    {
        static Looper main;
        [ThreadStatic] static Looper corrente;

        readonly BlockingCollection<Action> coda = new BlockingCollection<Action>();
        public Thread Thread { get; private set; }

        public static Looper MainLooper => main;
        public static Looper MyLooper() => corrente;

        public event Action MessageDone;

        /// <summary>
        /// Calling this again here replaces the main looper, whereas Android throws
        /// IllegalStateException once the main looper is prepared.
        /// </summary>
        public static void PrepareMainLooper()
        {
            corrente = new Looper { Thread = Thread.CurrentThread };
            main = corrente;
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(main));
        }

        /// <summary>Runs the queue until Quit. An exception a message throws is shown by the phone, and the loop goes on.</summary>
        public static void Loop()
        {
            Looper looper = corrente;
            foreach (Action azione in looper.coda.GetConsumingEnumerable())
            {
                try
                {
                    azione();
                }
                catch (Exception ex)
                {
                    PhoneDevice.Line("app error: " + ex.GetType().Name + ": " + ex.Message);
                }
                try
                {
                    looper.MessageDone?.Invoke();
                }
                catch (Exception ex)
                {
                    PhoneDevice.Line("app error: " + ex.GetType().Name + ": " + ex.Message);
                }
            }
        }

        public void Quit() => coda.CompleteAdding();

        internal bool Post(Action azione)
        {
            try
            {
                coda.Add(azione);
                return true;
            }
            catch (InvalidOperationException)
            {
                // the looper has quit: the message is dropped, as on Android
                return false;
            }
        }
    }

    public class Handler
    {
        readonly Looper looper;

        public Handler(Looper looper) { this.looper = looper; }

        public bool Post(Action action) => looper.Post(action);
    }

    sealed class LooperSynchronizationContext : SynchronizationContext
    {
        readonly Looper looper;

        public LooperSynchronizationContext(Looper looper) { this.looper = looper; }

        public override void Post(SendOrPostCallback d, object state) => looper.Post(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Looper.MyLooper() == looper)
            {
                d(state);
                return;
            }
            using (var fatto = new ManualResetEventSlim())
            {
                Exception errore = null;
                if (!looper.Post(() => { try { d(state); } catch (Exception ex) { errore = ex; } finally { fatto.Set(); } }))
                    return;
                fatto.Wait();
                if (errore != null)
                    throw errore;
            }
        }

        public override SynchronizationContext CreateCopy() => this;
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
            public const string Camera = "android.permission.CAMERA";
            public const string LocationHardware = "android.permission.LOCATION_HARDWARE";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string ReadCalendar = "android.permission.READ_CALENDAR";
            public const string WriteCalendar = "android.permission.WRITE_CALENDAR";
            public const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
        }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}

namespace Android.Views
{
    public enum SoftInput
    {
        AdjustResize = 16,
    }
}

namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }
}

namespace Android.Provider
{
    public static class CalendarContract
    {
        public static class Events
        {
            public static Android.Net.Uri ContentUri => Android.Net.Uri.Parse("content://com.android.calendar/events");

            public static class InterfaceConsts
            {
                public const string Id = "_id";
                public const string CalendarId = "calendar_id";
                public const string Title = "title";
                public const string Description = "description";
                public const string Dtstart = "dtstart";
                public const string Dtend = "dtend";
                public const string AllDay = "allDay";
                public const string EventTimezone = "eventTimezone";
                public const string HasAlarm = "hasAlarm";
            }
        }

        public static class Reminders
        {
            public static Android.Net.Uri ContentUri => Android.Net.Uri.Parse("content://com.android.calendar/reminders");

            public static class InterfaceConsts
            {
                public const string EventId = "event_id";
                public const string Minutes = "minutes";
                public const string Method = "method";
            }
        }
    }

    public enum RemindersMethod
    {
        Default = 0,
        Alert = 1,
    }

    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";
    }
}

namespace Android.Locations
{
    public class Location
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public float Accuracy { get; set; }
        public long Time { get; set; }
    }

    public class LocationManager
    {
        public const string GpsProvider = "gps";
        internal static readonly LocationManager Instance = new LocationManager();

        /// <summary>The phone's fix (its --position setting), or null when it has none.</summary>
        public Location GetLastKnownLocation(string provider)
        {
            if (PhoneDevice.Latitude == null || PhoneDevice.Longitude == null)
                return null;
            return new Location {
                Latitude = PhoneDevice.Latitude.Value,
                Longitude = PhoneDevice.Longitude.Value,
                Accuracy = 5,
                Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
            };
        }
    }
}
