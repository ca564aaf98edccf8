// Stand-in for Xamarin.Essentials on Android: Platform, MainThread, Launcher, Browser, Share, PhoneDialer,
// Permissions and Preferences, only the members the app calls. Each one does its work through the Android
// API as the real library does, and the phone behind that API answers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        static readonly Dictionary<int, TaskCompletionSource<Permission[]>> richieste = new Dictionary<int, TaskCompletionSource<Permission[]>>();
        static int ultimoCodice = 1000;

        public static Activity CurrentActivity { get; private set; }

        /// <summary>
        /// Init here only stores the activity it is given, so CurrentActivity stays that activity;
        /// Xamarin.Essentials also tracks the current activity through lifecycle callbacks as
        /// activities change.
        /// </summary>
        public static void Init(Activity activity, Bundle bundle)
        {
            CurrentActivity = activity;
        }

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            TaskCompletionSource<Permission[]> tcs;
            lock (richieste)
            {
                if (!richieste.TryGetValue(requestCode, out tcs))
                    return;
                richieste.Remove(requestCode);
            }
            tcs.TrySetResult(grantResults);
        }

        internal static Task<Permission[]> RequestPermissions(string[] permissions)
        {
            var tcs = new TaskCompletionSource<Permission[]>(TaskCreationOptions.RunContinuationsAsynchronously);
            int codice;
            lock (richieste)
            {
                codice = ++ultimoCodice;
                richieste[codice] = tcs;
            }
            MainThread.BeginInvokeOnMainThread(() => CurrentActivity.RequestPermissions(permissions, codice));
            return tcs.Task;
        }

        internal static Context AppContext => Android.App.Application.Context;
    }

    public static class MainThread
    {
        public static bool IsMainThread => Looper.MyLooper() == Looper.MainLooper;

        public static void BeginInvokeOnMainThread(Action action)
        {
            if (IsMainThread)
                action();
            else
                new Handler(Looper.MainLooper).Post(action);
        }

        public static Task InvokeOnMainThreadAsync(Action action)
        {
            return InvokeOnMainThreadAsync<object>(() => { action(); return null; });
        }

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<T> func)
        {
            if (IsMainThread)
                return Task.FromResult(func());
            var tcs = new TaskCompletionSource<T>();
            BeginInvokeOnMainThread(() =>
            {
                try
                {
                    tcs.TrySetResult(func());
                }
                catch (Exception ex)
                {
                    tcs.TrySetException(ex);
                }
            });
            return tcs.Task;
        }

        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask)
        {
            return InvokeOnMainThreadAsync<object>(async () => { await funcTask(); return null; });
        }

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> funcTask)
        {
            if (IsMainThread)
                return funcTask();
            var tcs = new TaskCompletionSource<T>();
            BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    tcs.TrySetResult(await funcTask());
                }
                catch (Exception ex)
                {
                    tcs.TrySetException(ex);
                }
            });
            return tcs.Task;
        }
    }

    public static class Launcher
    {
        public static Task<bool> CanOpenAsync(string uri) => CanOpenAsync(new Uri(uri));

        public static Task<bool> CanOpenAsync(Uri uri)
        {
            var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(uri.OriginalString));
            return Task.FromResult(Platform.AppContext.PackageManager.ResolveActivity(intent, PackageInfoFlags.None) != null);
        }

        public static Task OpenAsync(string uri) => OpenAsync(new Uri(uri));

        public static Task OpenAsync(Uri uri)
        {
            Platform.AppContext.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(uri.OriginalString)));
            return Task.CompletedTask;
        }
    }

    public enum BrowserLaunchMode
    {
        SystemPreferred = 0,
        External = 1,
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode) => OpenAsync(new Uri(uri), launchMode);

        /// <summary>
        /// The launch mode is ignored here and the link always opens in an external app through
        /// ACTION_VIEW; Xamarin.Essentials opens SystemPreferred links in an in-app Custom Tab
        /// instead.
        /// </summary>
        public static Task<bool> OpenAsync(Uri uri, BrowserLaunchMode launchMode)
        {
            Platform.AppContext.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(uri.AbsoluteUri)));
            return Task.FromResult(true);
        }
    }

    public class ShareTextRequest
    {
        public string Title { get; set; }
        public string Subject { get; set; }
        public string Text { get; set; }
        public string Uri { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            string testo = string.Join(Environment.NewLine, new[] { request.Text, request.Uri }.Where(t => !string.IsNullOrEmpty(t)));
            var intent = new Intent(Intent.ActionSend).SetType("text/plain").PutExtra(Intent.ExtraText, testo);
            if (!string.IsNullOrEmpty(request.Subject))
                intent.PutExtra(Intent.ExtraSubject, request.Subject);
            Platform.AppContext.StartActivity(Intent.CreateChooser(intent, request.Title ?? string.Empty));
            return Task.CompletedTask;
        }
    }

    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number))
                throw new ArgumentNullException(nameof(number));
            Platform.AppContext.StartActivity(new Intent(Intent.ActionDial, Android.Net.Uri.Parse("tel:" + number)));
        }
    }

    public enum PermissionStatus
    {
        Unknown = 0,
        Denied = 1,
        Disabled = 2,
        Granted = 3,
        Restricted = 4,
    }

    public static partial class Permissions
    {
        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
            => new TPermission().CheckStatusAsync();

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
            => new TPermission().RequestAsync();

        public abstract class BasePermission
        {
            public abstract Task<PermissionStatus> CheckStatusAsync();
            public abstract Task<PermissionStatus> RequestAsync();
        }

        public abstract class BasePlatformPermission : BasePermission
        {
            public virtual string[] RequiredPermissions => new string[0];

            public override Task<PermissionStatus> CheckStatusAsync()
            {
                var pm = Platform.AppContext.PackageManager;
                bool concessi = RequiredPermissions.All(p => pm.CheckPermission(p, Platform.AppContext.PackageName) == Permission.Granted);
                return Task.FromResult(concessi ? PermissionStatus.Granted : PermissionStatus.Denied);
            }

            public override async Task<PermissionStatus> RequestAsync()
            {
                if (await CheckStatusAsync() == PermissionStatus.Granted)
                    return PermissionStatus.Granted;
                Permission[] risultati = await Platform.RequestPermissions(RequiredPermissions);
                return risultati.All(r => r == Permission.Granted) ? PermissionStatus.Granted : PermissionStatus.Denied;
            }
        }

        public class LocationWhenInUse : BasePlatformPermission
        {
            public override string[] RequiredPermissions => new[] {
                Android.Manifest.Permission.AccessCoarseLocation,
                Android.Manifest.Permission.AccessFineLocation,
            };
        }
    }

    /// <summary>The app's preferences, kept by Android in the app's data folder.</summary>
    public static class Preferences
    {
        static ISharedPreferences Prefs => Android.App.Application.Context.GetSharedPreferences(Android.App.Application.Context.PackageName + "_preferences", FileCreationMode.Private);

        public static string Get(string key, string defaultValue) => Prefs.GetString(key, defaultValue);

        public static void Set(string key, string value)
        {
            var editor = Prefs.Edit();
            if (value == null)
                editor.Remove(key);
            else
                editor.PutString(key, value);
            editor.Apply();
        }
    }
}
