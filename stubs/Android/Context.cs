// Stand-in for Android's Android.Content.Context, Android.App.Activity, Android.App.Application and
// Android.OS.Bundle: only what the app's Android head, its Droid classes and the plug-ins' Init calls use.
// Behind these calls stands the phone (Android.StandIn.PhoneDevice).
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content.PM;
using Android.Content.Res;
using Android.StandIn;

namespace Android.OS
{
    public class Bundle
    {
    }
}

namespace Android.Content
{
    public class Context
    {
        public const string NotificationService = "notification";
        public const string LocationService = "location";

        public virtual Resources Resources => Resources.System;
        public Context ApplicationContext => Android.App.Application.Context;
        public string PackageName => PhoneDevice.PackageName;
        public PackageManager PackageManager => PackageManager.Instance;
        public ContentResolver ContentResolver => ContentResolver.Instance;
        public Java.IO.File FilesDir => new Java.IO.File(Path.Combine(PhoneDevice.DataDir, "files"));

        /// <summary>
        /// Only the notification and location names give a service here. Any other name gives null,
        /// whereas Android returns the matching system service.
        /// </summary>
        public object GetSystemService(string name)
        {
            if (name == NotificationService)
                return Android.App.NotificationManager.Instance;
            if (name == LocationService)
                return Android.Locations.LocationManager.Instance;
            return null;
        }

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            return SharedPreferences.Open(name);
        }

        /// <summary>Hands the intent to the phone, which plays the other app.</summary>
        public virtual void StartActivity(Intent intent)
        {
            PhoneDevice.StartActivity(this, intent, -1);
        }
    }
}

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1,
    }

    public class Application : Android.Content.Context
    {
        static readonly Application context = new Application();

        /// <summary>The application context of the one app the phone runs.</summary>
        public static Android.Content.Context Context => context;
    }

    public class Activity : Android.Content.Context
    {
        public ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;
        public Android.Content.Intent Intent { get; set; } = new Android.Content.Intent(Android.Content.Intent.ActionMain);

        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            PhoneDevice.CurrentActivity = this;
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Android.Content.Intent data)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        public void StartActivityForResult(Android.Content.Intent intent, int requestCode)
        {
            PhoneDevice.StartActivity(this, intent, requestCode);
        }

        /// <summary>The phone asks the user, who allows every permission; the answer comes back on the UI thread.</summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            Permission[] risultati = PhoneDevice.Grant(permissions);
            new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(() => OnRequestPermissionsResult(requestCode, permissions, risultati));
        }

        internal void SendActivityResult(int requestCode, Result resultCode, Android.Content.Intent data) => OnActivityResult(requestCode, resultCode, data);
        internal void SendCreate(Android.OS.Bundle bundle) => OnCreate(bundle);
        internal void SendStart() => OnStart();
        internal void SendResume() => OnResume();
        internal void SendPause() => OnPause();
    }

    /// <summary>How the system drives an activity through its lifecycle.</summary>
    public class Instrumentation
    {
        public void CallActivityOnCreate(Activity activity, Android.OS.Bundle icicle) => activity.SendCreate(icicle);
        public void CallActivityOnStart(Activity activity) => activity.SendStart();
        public void CallActivityOnResume(Activity activity) => activity.SendResume();
        public void CallActivityOnPause(Activity activity) => activity.SendPause();
    }

    public class NotificationManager
    {
        internal static readonly NotificationManager Instance = new NotificationManager();

        /// <summary>
        /// An empty body here, so channels are never recorded and notifications are posted whatever
        /// their channel. Android registers the channel.
        /// </summary>
        public void CreateNotificationChannel(NotificationChannel channel)
        {
        }

        /// <summary>
        /// The id is not passed on, so a second Notify with the same id cannot replace the first,
        /// as it does on Android.
        /// </summary>
        public void Notify(int id, Notification notification)
        {
            PhoneDevice.Notify(notification.Titolo, notification.Testo);
        }

        public void CancelAll()
        {
            PhoneDevice.CancelNotifications();
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public LaunchMode LaunchMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
    }

    public class Service : Android.Content.Context
    {
    }
}

namespace Java.IO
{
    public class File
    {
        public File(string path) { AbsolutePath = path; }
        public string AbsolutePath { get; }
        public string Path => AbsolutePath;
    }
}
