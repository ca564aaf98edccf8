// Stand-in for Firebase (Xamarin.Firebase.Common, Iid, Messaging) and Google Pay
// (Xamarin.GooglePlayServices.Wallet): only the members the app's Android head and its Droid classes call.
// Topic subscriptions go to the phone, which shows them; the Google Pay sheet is the phone's.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.StandIn;

namespace Android.Gms.Tasks
{
    /// <summary>A Play services task: the stand-ins finish their work at once.</summary>
    public class Task
    {
        internal Task(object result = null) { Result = result; }
        public object Result { get; }
        public bool IsComplete => true;
    }
}

namespace Firebase
{
    public class FirebaseApp
    {
        public static FirebaseApp Instance { get; private set; }

        public static FirebaseApp InitializeApp(Context context)
        {
            Instance = Instance ?? new FirebaseApp();
            return Instance;
        }
    }
}

namespace Firebase.Iid
{
    public class FirebaseInstanceId
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        /// <summary>The phone's registration token (kept in its data folder).</summary>
        public string Token => PhoneDevice.FirebaseToken;
    }
}

namespace Firebase.Messaging
{
    public class FirebaseMessaging
    {
        public static FirebaseMessaging Instance { get; } = new FirebaseMessaging();

        /// <summary>
        /// The subscription never reaches a server: it only writes a line on the phone and returns
        /// a task that is already complete.
        /// </summary>
        public Android.Gms.Tasks.Task SubscribeToTopic(string topic)
        {
            PhoneDevice.Line("firebase subscribes " + topic);
            return new Android.Gms.Tasks.Task();
        }

        public Android.Gms.Tasks.Task UnsubscribeFromTopic(string topic)
        {
            PhoneDevice.Line("firebase unsubscribes " + topic);
            return new Android.Gms.Tasks.Task();
        }
    }

    public class RemoteMessage
    {
        RemoteMessage(IDictionary<string, string> data, string to)
        {
            Data = data;
            To = to;
        }

        public IDictionary<string, string> Data { get; }
        public string To { get; }
        /// <summary>
        /// Always built from To, so every message seems to come from a topic, while a real
        /// RemoteMessage also reports a sender ID for messages sent to a device.
        /// </summary>
        public string From => "/topics/" + To;

        public class Builder
        {
            readonly string to;
            readonly Dictionary<string, string> data = new Dictionary<string, string>();

            public Builder(string to) { this.to = to; }

            public Builder AddData(string key, string value)
            {
                data[key] = value;
                return this;
            }

            public RemoteMessage Build() => new RemoteMessage(data, to);
        }
    }

    /// <summary>The app's messaging service: Firebase creates it (as the manifest declares it) and hands it each message.</summary>
    public class FirebaseMessagingService : Service
    {
        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }

        public virtual void OnNewToken(string token)
        {
        }
    }
}

namespace Android.App
{
    public enum NotificationImportance
    {
        Default = 3,
        High = 4,
    }

    public class NotificationChannel
    {
        /// <summary>
        /// The name and importance are dropped here, while a real channel keeps them and shows the
        /// name in the system settings.
        /// </summary>
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; }
        public string Id { get; }
    }

    public class Notification
    {
        internal string Titolo, Testo;

        public class Builder
        {
            readonly Notification n = new Notification();

            public Builder(Context context, string channelId) { }
            public Builder SetContentTitle(string title) { n.Titolo = title; return this; }
            public Builder SetContentText(string text) { n.Testo = text; return this; }
            /// <summary>
            /// The icon and auto-cancel flag are ignored, and the context and channel id passed to
            /// the constructor are not kept, so only the title and text reach the phone.
            /// </summary>
            public Builder SetSmallIcon(int icon) { return this; }
            public Builder SetAutoCancel(bool autoCancel) { return this; }
            public Notification Build() => n;
        }
    }

}

namespace Android.Gms.Wallet
{
    public static class WalletConstants
    {
        public const int EnvironmentProduction = 1;
        public const int EnvironmentTest = 3;
    }

    public static class WalletClass
    {
        public static PaymentsClient GetPaymentsClient(Activity activity, WalletOptions options) => new PaymentsClient(options.Environment);

        public class WalletOptions
        {
            internal int Environment;

            public class Builder
            {
                readonly WalletOptions o = new WalletOptions();
                public Builder SetEnvironment(int environment) { o.Environment = environment; return this; }
                public WalletOptions Build() => o;
            }
        }
    }

    public class PaymentDataRequest
    {
        internal string Json;
        public static PaymentDataRequest FromJson(string json) => new PaymentDataRequest { Json = json };
    }

    public class PaymentsClient
    {
        internal PaymentsClient(int environment) { }

        /// <summary>
        /// The task's Result is the request itself, not a PaymentData as with Play services,
        /// because ResolveTask reads the JSON back from it.
        /// </summary>
        public Android.Gms.Tasks.Task LoadPaymentData(PaymentDataRequest request) => new Android.Gms.Tasks.Task(request);
    }

    public static class AutoResolveHelper
    {
        /// <summary>Opens the Google Pay sheet; its answer comes to the activity's OnActivityResult with the request code.</summary>
        public static void ResolveTask(Android.Gms.Tasks.Task task, Activity activity, int requestCode)
        {
            string json = (task.Result as PaymentDataRequest)?.Json ?? "";
            // Only totalPrice and currencyCode are read from the request JSON; an absent key gives
            // an empty string, so the sheet line then shows just a space.
            string prezzo = Regex.Match(json, "\"totalPrice\"\\s*:\\s*\"([^\"]*)\"").Groups[1].Value;
            string valuta = Regex.Match(json, "\"currencyCode\"\\s*:\\s*\"([^\"]*)\"").Groups[1].Value;
            activity.StartActivityForResult(new Intent(PaymentData.ActionLoadPaymentData).PutExtra(PaymentData.ExtraRequest, prezzo + " " + valuta), requestCode);
        }
    }

    public class PaymentData
    {
        internal const string ActionLoadPaymentData = "com.google.android.gms.wallet.LOAD_PAYMENT_DATA";
        internal const string ExtraRequest = "com.google.android.gms.wallet.extra.REQUEST";
        internal const string ExtraPaymentData = "com.google.android.gms.wallet.PaymentData";

        string json;

        public static PaymentData GetFromIntent(Intent data)
        {
            string json = data?.GetStringExtra(ExtraPaymentData);
            return json == null ? null : new PaymentData { json = json };
        }

        public string ToJson() => json;
    }
}
