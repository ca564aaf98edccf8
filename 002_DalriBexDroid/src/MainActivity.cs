/*
 * Hosts the Xamarin.Forms app on Android: it classifies the device as tablet or phone, initializes
 * the UI, popup, Firebase, dialog and payment libraries, requests runtime permissions, and then
 * loads App. A two-second timer polls flags on App and, when they are set, subscribes the device
 * to Firebase messaging topics built from profile and license keys, or changes group topics by
 * comparing the current group flags with the ones saved in shared preferences. Push notifications
 * are cleared whenever the activity resumes, and Google Pay results arriving in OnActivityResult
 * are turned into MessagingCenter messages for the shared code.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Content;
using Android.OS;
using FFImageLoading.Forms.Platform;
using Rg.Plugins.Popup;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Firebase.Messaging;
using Firebase;
using Firebase.Iid;

using Android.Runtime;
using Android.Views;
using Android.Widget;
using System.Timers;
using Plugin.Badge.Droid;
using Android;
using System.Diagnostics;

namespace DalriBex.Droid
{
    /// <summary>
    /// Handling Orientation and ScreenSize here keeps the activity from being recreated on
    /// rotation, and SingleTop reuses the instance already on top of the stack instead of stacking
    /// a new one.
    /// </summary>
    [Activity(Label = "DalriBex", Icon = "@mipmap/icon", Theme = "@style/MainTheme", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, LaunchMode = LaunchMode.SingleTop)]
    public class MainActivity : FormsAppCompatActivity
    {
        /// <summary>
        /// Set to the most recently created activity in OnCreate, so other code can reach it
        /// statically.
        /// </summary>
        public static MainActivity main;
        /// <summary>
        /// Raises Elapsed on a thread-pool thread every 2000 ms from OnCreate onward; it is never
        /// stopped in this class.
        /// </summary>
        System.Timers.Timer timerTopic;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            main = this;

            // The timer starts before the Forms app exists, so the first ticks usually find
            // App.dataStore or the selected profile still null and skip all work.
            timerTopic = new System.Timers.Timer {
                Interval = 2000
            };
            timerTopic.Elapsed += TimerTopicCheck;
            timerTopic.Start();

            // These must be set before base.OnCreate so FormsAppCompatActivity uses these layouts
            // for tabs and toolbar.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(savedInstanceState);

            // --->>> CALCOLI PER RICONOSCIMENTO TABLET

            Android.Util.DisplayMetrics displayMetrics = this.Resources.DisplayMetrics;
            // Dividing pixels by dots per inch gives physical inches, and the diagonal follows
            // from Pythagoras, e.g. 1080x2340 px at 400 dpi gives 2.7 and 5.85 inches, a diagonal
            // near 6.44, so it stays a phone.
            float hi = (float)displayMetrics.HeightPixels / displayMetrics.Ydpi;
            float wi = (float)displayMetrics.WidthPixels / displayMetrics.Xdpi;
            double diagonale = Math.Sqrt((wi * wi) + (hi * hi));
            // App.Tablet is only ever set to true here, never reset, so a value of true set
            // earlier also survives.
            if (diagonale >= 6.5)
            {
                App.Tablet = true;
            }
            // Phones are locked to portrait, while tablets keep free rotation.
            if (!App.Tablet)                // DEVICE SMARTPHONE
            {
                this.RequestedOrientation = ScreenOrientation.Portrait;
            }

            CachedImageRenderer.Init(true);
            CheckAppPermissions();

            Popup.Init(this);

            FirebaseApp.InitializeApp(this);
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            Acr.UserDialogs.UserDialogs.Init(this);
            // Flags must be set before Forms.Init, and the payment service must be registered
            // before LoadApplication so App can resolve IPaymentService when it starts.
            global::Xamarin.Forms.Forms.SetFlags(new string[] {"CarouselView_Experimental"});
            DependencyService.Register<DalriBex.Interface.IPaymentService, DalriBex.Droid.Payment.PaymentService>();
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);

            // Runs last, once every library above is initialized, because App may use any of them
            // in its constructor.
            LoadApplication(new App());
        }

        /// <summary>
        /// Aggiornamento delle informazioni dello schermo fisico del device
        /// </summary>
        public override Android.Content.Res.Resources Resources
        {
            get
            {
                // Each read of Resources resets the configuration to defaults against the current
                // display metrics, so values such as the user's font scale are replaced by
                // defaults; OnCreate's tablet calculation also reads its metrics through here.
                Resources res = base.Resources;
                Android.Content.Res.Configuration config = new Configuration();

                config.SetToDefaults();

                res.UpdateConfiguration(config, res.DisplayMetrics);

                return res;
            }
        }

        /// <summary>
        /// Azzeramento di tutti i messaggi push arrivati
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            // Runs on every return to the foreground, so each resume clears all of this app's
            // notifications, not only those the user has seen.
            CancellaNotifichePush();
        }
        public void CancellaNotifichePush()
        {
            try
            {
                // Any failure in getting or using the notification manager is swallowed, so
                // OnResume always completes.
                NotificationManager notificationManager = (Android.App.NotificationManager)ApplicationContext.GetSystemService(Context.NotificationService);
                notificationManager.CancelAll();
            }
            catch (Exception ex)
            {
            }


        }

        /// <summary>
        /// Timer per gestione subscribe e unsubscribe notifiche topic 
        /// </summary>
        private void TimerTopicCheck(object sender, ElapsedEventArgs e)
        {
            try
            {
                // Both checks run on each tick; a flag stays true until its handler gets far
                // enough to clear it, so the work is retried every two seconds.
                if (App.dataStore?.ProfiloSelezionato?.Username != null && App.AggiornaTopic)
                {
                    NotificaTopicCheck();
                }
                if (App.dataStore?.ProfiloSelezionato?.Username != null && App.AggiornaGruppi)
                {
                    NotificaGruppiCheck();
                }
            }
            catch (Exception ex)
            {
            }

        }

        /// <summary>
        /// Gestione delle notifiche per gestite dentro le login (Topic)
        /// </summary>
        public void NotificaTopicCheck()
        {
            try
            {
                var instanceId = FirebaseInstanceId.Instance;
                if (instanceId.Token != null)
                {
                    // A null or short token means Firebase registration is not finished; the flag
                    // is left set and the next tick tries again.
                    if (instanceId.Token.Length > 10)
                    {
                        // The flag is cleared before subscribing, so an exception later in the
                        // loop does not cause another attempt.
                        App.AggiornaTopic = false;

                        foreach (CmpAccount account in App.dataStore.Profili)
                        {
                            // Empty usernames are skipped, but a null username reaches the loop
                            // below and throws, which ends the whole method.
                            if (account.Username != "")
                            {
                                string user = account.Username;
                                // Replace changes every occurrence and keeps the length, so the
                                // index stays valid, e.g. "mario.rossi@x" becomes "mario0rossi0x".
                                for (int a=0; a < user.Length; a++)
                                {
                                    char c = Convert.ToChar(user.Substring(a, 1));
                                    int  i = c;
                                    // The three ranges are the ASCII digits, uppercase letters and
                                    // lowercase letters; every other character becomes '0'.
                                    if (!((i > 47 && i<58) || (i > 64 && i < 91) || (i > 96 && i < 123))){
                                        user = user.Replace(c,'0');
                                    }
                                }
                                // With associated licenses, each account gets a per-user topic and
                                // a plain topic for every license key, so with two accounts the
                                // license topics are subscribed twice.
                                if ( App.LicenzeAssociate.Count>0) {
                                    foreach(CmpLicenzeAssociate lic in App.LicenzeAssociate)
                                    {
                                        string topic = lic.Key + "_" + user;
                                        FirebaseMessaging.Instance.SubscribeToTopic(topic);
                                        topic = lic.Key;
                                        FirebaseMessaging.Instance.SubscribeToTopic(topic);
                                    }
                                }else
                                {
                                    string topic = account.Key + "_" + user;
                                    FirebaseMessaging.Instance.SubscribeToTopic(topic);
                                    // The second topic uses the selected profile's key, not this
                                    // account's key, so it is the same for every account in the
                                    // loop.
                                    topic = App.dataStore.ProfiloSelezionato.Key;
                                    FirebaseMessaging.Instance.SubscribeToTopic(topic);
                                }
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Gestione delle notifiche per gestite dentro le login (Topic)
        /// </summary>
        public void NotificaGruppiCheck()
        {
            try
            {
                var instanceId = FirebaseInstanceId.Instance;
                if (instanceId.Token != null)
                {
                    // The null check on Gruppi keeps the flag set, so the timer retries until the
                    // service data arrives.
                    if (instanceId.Token.Length > 10 && App.update.CmpServizi.Gruppi!=null)
                    {
                        App.AggiornaGruppi = false;
                        // -->> CREIAMO LA STRINGA DEI GRUPPI IN FORMATO FISSO
                        string nuovo = App.update.CmpServizi.Gruppi.PadLeft(20, '0');
                                            // -->>> RICAVIAMO IL DATO LOCAL STORAGE DEL PROFILO IN CONTROLLO
                        ISharedPreferences prefs = global::Android.App.Application.Context.GetSharedPreferences("DalriBex", FileCreationMode.Private);
                        // The saved string is keyed per profile; an empty default pads to twenty
                        // zeros, so on first run every '1' in the new value becomes a
                        // subscription.
                        var vecchio = prefs.GetString(App.dataStore.ProfiloSelezionato.Key + "Gruppi", "");
                        //  -->> CONFRONTO NUOVO CON VECCHIO PER CAPIRE SE CI SONO INTERRUTTORI SPENTI O ACCESI
                        if (vecchio!=nuovo) {
                            // Prima Parte Controllo virtuale

                            vecchio = vecchio.PadLeft(20, '0');
                            // Position i maps to group i+1, counted from the left of the padded
                            // string, e.g. old ending "01" and new ending "10" subscribe _GP_19
                            // and unsubscribe _GP_20; a value longer than twenty is not padded and
                            // only its first twenty characters are compared.
                            for (int i = 0; i < 20; i++)
                            {
                                // Only 1/0 transitions act; positions that match or hold other
                                // characters leave the topic unchanged.
                                if (vecchio.Substring(i,1)=="1" && nuovo.Substring(i, 1) == "0")
                                {
                                    string topic = App.dataStore.ProfiloSelezionato.Key + "_GP_" + (i+1).ToString();
                                    FirebaseMessaging.Instance.UnsubscribeFromTopic(topic);
                                }else
                                    if (vecchio.Substring(i, 1) == "0" && nuovo.Substring(i,1) == "1")
                                {
                                    string topic = App.dataStore.ProfiloSelezionato.Key + "_GP_" + (i + 1).ToString();
                                    FirebaseMessaging.Instance.SubscribeToTopic(topic);
                                }
                            }
                            prefs = global::Android.App.Application.Context.GetSharedPreferences("DalriBex", FileCreationMode.Private);
                            var editor = prefs.Edit();
                            // The new value is saved only after every topic call has been issued,
                            // so an exception in the loop leaves the old value and, with the flag
                            // already cleared, no retry.
                            editor.PutString(App.dataStore.ProfiloSelezionato.Key + "Gruppi", nuovo);
                            editor.Commit();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Gestione dei permessi Android relativi all'app
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Xamarin.Essentials must see the result first so its own pending permission requests
            // complete.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
        private void CheckAppPermissions()
        {
            try
            {

                // NATIVE CODE to request the permission

                if (Android.OS.Build.VERSION.SdkInt < BuildVersionCodes.M)
                {
                    // Before Android 6.0 permissions are granted at install time, so there is
                    // nothing to request.
                    return;
                }

                // Results come back to OnRequestPermissionsResult with this code.
                const int RequestPermissionsId = 2;

                // From Android 13 (Tiramisu) notifications need the runtime PostNotifications
                // permission, so that branch adds it to the same list.
                if (Android.OS.Build.VERSION.SdkInt < BuildVersionCodes.Tiramisu)
                {
                    if (PackageManager.CheckPermission(Android.Manifest.Permission.ReadExternalStorage, PackageName) != Permission.Granted
                    || PackageManager.CheckPermission(Android.Manifest.Permission.WriteExternalStorage, PackageName) != Permission.Granted
                    || PackageManager.CheckPermission(Android.Manifest.Permission.Camera, PackageName) != Permission.Granted
                    || PackageManager.CheckPermission(Android.Manifest.Permission.LocationHardware, PackageName) != Permission.Granted
                    || PackageManager.CheckPermission(Android.Manifest.Permission.AccessFineLocation, PackageName) != Permission.Granted
                    || PackageManager.CheckPermission(Android.Manifest.Permission.AccessCoarseLocation, PackageName) != Permission.Granted
                    || PackageManager.CheckPermission(Android.Manifest.Permission.ReadCalendar, PackageName) != Permission.Granted
                    || PackageManager.CheckPermission(Android.Manifest.Permission.WriteCalendar, PackageName) != Permission.Granted
                    )

                    {
                        string[] permissions = new string[] {
                    Android.Manifest.Permission.ReadExternalStorage,
                    Android.Manifest.Permission.WriteExternalStorage,
                    Android.Manifest.Permission.Camera,
                    Android.Manifest.Permission.LocationHardware,
                    Android.Manifest.Permission.AccessFineLocation,
                    Android.Manifest.Permission.AccessCoarseLocation,
                    Android.Manifest.Permission.ReadCalendar,
                        Android.Manifest.Permission.WriteCalendar
                        };
                        // If any one permission is missing, the whole list is requested again;
                        // ones already granted are reported back as granted.
                        RequestPermissions(permissions, RequestPermissionsId);
                    }

                }
                else
                {
                    if (PackageManager.CheckPermission(Android.Manifest.Permission.ReadExternalStorage, PackageName) != Permission.Granted
                    || PackageManager.CheckPermission(Android.Manifest.Permission.WriteExternalStorage, PackageName) != Permission.Granted
                    || PackageManager.CheckPermission(Android.Manifest.Permission.Camera, PackageName) != Permission.Granted
                    || PackageManager.CheckPermission(Android.Manifest.Permission.LocationHardware, PackageName) != Permission.Granted
                    || PackageManager.CheckPermission(Android.Manifest.Permission.AccessFineLocation, PackageName) != Permission.Granted
                    || PackageManager.CheckPermission(Android.Manifest.Permission.AccessCoarseLocation, PackageName) != Permission.Granted
                    || PackageManager.CheckPermission(Android.Manifest.Permission.ReadCalendar, PackageName) != Permission.Granted
                    || PackageManager.CheckPermission(Android.Manifest.Permission.WriteCalendar, PackageName) != Permission.Granted
                    || PackageManager.CheckPermission(Android.Manifest.Permission.PostNotifications, PackageName) != Permission.Granted

                    )

                    {
                        string[] permissions = new string[] {
                    Android.Manifest.Permission.ReadExternalStorage,
                    Android.Manifest.Permission.WriteExternalStorage,
                    Android.Manifest.Permission.Camera,
                    Android.Manifest.Permission.LocationHardware,
                    Android.Manifest.Permission.AccessFineLocation,
                    Android.Manifest.Permission.AccessCoarseLocation,
                    Android.Manifest.Permission.ReadCalendar,
                    Android.Manifest.Permission.WriteCalendar,
                    Android.Manifest.Permission.PostNotifications
                        };
                        RequestPermissions(permissions, RequestPermissionsId);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Only the Google Pay request code with an OK result is read as Google Pay data. Any other code
            // or result is sent as PagamentoErrore.
            if (requestCode == Payment.PaymentService.RichiestaGooglePay && resultCode == Result.Ok)
            {
                // PaymentData is read from the result intent and serialized to JSON so the token
                // can be picked out with a path query.
                var paymentData = Android.Gms.Wallet.PaymentData.GetFromIntent(data);
                string json = paymentData.ToJson();
                // A null JSON returns without sending either message, so listeners hear nothing
                // for this result.
                if (json == null)
                {
                    return;
                }
                else
                {
                    var datiPagamento = Newtonsoft.Json.JsonConvert.DeserializeObject(json) as Newtonsoft.Json.Linq.JObject;
                    // The token value is itself a JSON string, so it is deserialized a second time
                    // below.
                    string tokenizationData = ((Newtonsoft.Json.Linq.JValue)datiPagamento.SelectToken("paymentMethodData.tokenizationData.token")).ToObject<string>();

                    // Only the Id from the parsed token is sent to the shared code.
                    DalriBex.Interface.GooglePaymentResponseToken tokenObject = Newtonsoft.Json.JsonConvert.DeserializeObject<DalriBex.Interface.GooglePaymentResponseToken>(tokenizationData);
                    // Send onPaymentConfirm, which is listen by the App class
                    MessagingCenter.Send(Xamarin.Forms.Application.Current, "PagamentoConfermato", tokenObject.Id);
                }
            }
            else
            {
                // The Result value is sent as text, e.g. "Canceled", for any other request code as
                // well.
                MessagingCenter.Send(Xamarin.Forms.Application.Current, "PagamentoErrore", resultCode.ToString());
            }


        }

    }

}
