// Stand-in for the phone behind the Android API: its settings (data folder, package, screen, position),
// the permissions it has granted, its notification tray, calendar and Firebase topics, and the other apps
// an intent reaches (browser, dialer, share sheet, maps, camera, gallery, Google Pay sheet). Each thing the
// phone does for the app is written as one line "[phone] ...".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Android.StandIn
{
    public static class PhoneDevice
    {
        static readonly object blocco = new object();

        public static string DataDir { get; set; } = Path.Combine(Path.GetTempPath(), "dalribex-phone");
        public static string PackageName { get; set; } = "com.zenrevio.dalribex";
        /// <summary>The installed app's manifest (its version).</summary>
        public static string ManifestPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml");
        public static bool Tablet { get; set; }
        public static float FontScale { get; set; } = 1f;
        public static double? Latitude { get; set; }
        public static double? Longitude { get; set; }
        /// <summary>Photo the camera takes and the gallery holds (a small PNG made in the data folder if not set).</summary>
        public static string PhotoFile { get; set; }

        public static Activity CurrentActivity { get; internal set; }

        public static readonly List<string> Lines = new List<string>();
        public static event Action<string> LineAdded;

        static readonly List<Dictionary<string, object>> eventi = new List<Dictionary<string, object>>();
        static readonly List<Dictionary<string, object>> promemoria = new List<Dictionary<string, object>>();
        static long ultimoId;
        static int notifiche;

        public static void Line(string testo)
        {
            string riga = "[phone] " + testo;
            lock (blocco)
                Lines.Add(riga);
            LineAdded?.Invoke(riga);
        }

        // ---- permissions (kept in the data folder, as Android keeps them across runs)

        static string PermissionsFile => Path.Combine(DataDir, "permissions");

        static HashSet<string> Concessi()
        {
            return File.Exists(PermissionsFile) ? new HashSet<string>(File.ReadAllLines(PermissionsFile)) : new HashSet<string>();
        }

        public static bool IsGranted(string permission)
        {
            lock (blocco)
                return Concessi().Contains(permission);
        }

        /// <summary>The user allows every permission asked.</summary>
        internal static Permission[] Grant(string[] permissions)
        {
            lock (blocco)
            {
                var concessi = Concessi();
                foreach (string p in permissions.Where(p => !concessi.Contains(p)))
                {
                    concessi.Add(p);
                    Line("grants " + p.Substring(p.LastIndexOf('.') + 1));
                }
                Directory.CreateDirectory(DataDir);
                File.WriteAllLines(PermissionsFile, concessi);
            }
            return permissions.Select(p => Permission.Granted).ToArray();
        }

        // ---- notification tray

        internal static void Notify(string titolo, string testo)
        {
            lock (blocco)
                notifiche++;
            Line("notification: " + titolo + " - " + testo);
        }

        internal static void CancelNotifications()
        {
            int n;
            lock (blocco)
            {
                n = notifiche;
                notifiche = 0;
            }
            if (n > 0)
                Line("clears " + n + " notification(s)");
        }

        // ---- Firebase

        internal static string FirebaseToken
        {
            get
            {
                lock (blocco)
                {
                    string file = Path.Combine(DataDir, "firebase_token");
                    if (!File.Exists(file))
                    {
                        Directory.CreateDirectory(DataDir);
                        File.WriteAllText(file, "phone-" + Guid.NewGuid().ToString("N"));
                    }
                    return File.ReadAllText(file);
                }
            }
        }

        // ---- calendar provider

        internal static long CalendarInsert(string tabella, Dictionary<string, object> valori)
        {
            lock (blocco)
            {
                long id = ++ultimoId;
                var riga = new Dictionary<string, object>(valori) { ["_id"] = id };
                if (tabella.EndsWith("/events"))
                {
                    eventi.Add(riga);
                    Line("calendar adds \"" + riga.GetValueOrDefault("title") + "\" " + Quando(riga));
                }
                else
                {
                    promemoria.Add(riga);
                    Line("calendar reminder " + riga.GetValueOrDefault("minutes") + " minutes before");
                }
                return id;
            }
        }

        internal static int CalendarDelete(string tabella, string where, string[] argomenti)
        {
            lock (blocco)
            {
                var righe = tabella.EndsWith("/events") ? eventi : promemoria;
                // Only a selection made of "column = ?" parts joined by AND is understood, unlike
                // a real content provider, which accepts any SQL selection; the i-th column is
                // compared with argomenti[i] as an invariant-culture string, so for example "_id =
                // ?" with "3" removes the row whose _id is the long 3.
                string[] colonne = (where ?? "").Split(new[] { " AND ", " and " }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(c => c.Split('=')[0].Trim()).ToArray();
                var tolte = righe.Where(r => colonne.Select((c, i) => Convert.ToString(r.GetValueOrDefault(c), CultureInfo.InvariantCulture) == argomenti[i]).All(x => x)).ToList();
                foreach (var r in tolte)
                {
                    righe.Remove(r);
                    if (righe == eventi)
                        Line("calendar deletes \"" + r.GetValueOrDefault("title") + "\" " + Quando(r));
                }
                return tolte.Count;
            }
        }

        static string Quando(Dictionary<string, object> riga)
        {
            if (!(riga.GetValueOrDefault("dtstart") is long ms))
                return "";
            return DateTimeOffset.FromUnixTimeMilliseconds(ms).ToLocalTime().ToString("dd/MM/yyyy HH:mm");
        }

        static object GetValueOrDefault(this Dictionary<string, object> d, string k) => d.TryGetValue(k, out object v) ? v : null;

        // ---- the other apps

        /// <summary>Whether an app on the phone answers the intent (browser, dialer, maps, store, the Facebook, Twitter and Instagram apps).</summary>
        internal static bool CanHandle(Intent intent)
        {
            string schema = intent.Data?.Scheme;
            // A fixed list of schemes stands in for the apps installed on a phone; any action
            // other than VIEW is answered as handled, whatever its data.
            return intent.Action != Intent.ActionView || new[] { "http", "https", "geo", "tel", "market", "mailto", "fb", "twitter", "instagram" }.Contains(schema);
        }

        internal static void StartActivity(Context da, Intent intent, int requestCode)
        {
            // Only the camera and gallery report Ok; every other intent, the Google Pay sheet
            // included, ends as Canceled, and no intent ever comes back as data.
            Result risultato = Result.Canceled;
            Intent dati = null;
            if (intent.Action == Intent.ActionChooser)
                intent = intent.GetIntentExtra(Intent.ExtraIntent);

            if (intent.Action == Intent.ActionView && intent.Data?.Scheme == "geo")
                Line("maps " + intent.Data);
            else if (intent.Action == Intent.ActionView && intent.Data?.Scheme == "tel" || intent.Action == Intent.ActionDial)
                Line("dials " + intent.Data?.ToString().Substring(4));
            else if (intent.Action == Intent.ActionView && CanHandle(intent))
                Line("opens " + intent.Data);
            else if (intent.Action == Intent.ActionSend)
                Line("shares \"" + intent.GetStringExtra(Intent.ExtraText) + "\"" + (intent.GetStringExtra(Intent.ExtraSubject) != null ? " (" + intent.GetStringExtra(Intent.ExtraSubject) + ")" : ""));
            else if (intent.Action == Android.Provider.MediaStore.ActionImageCapture || intent.Action == Intent.ActionPick)
            {
                string destinazione = intent.GetStringExtra(Android.Provider.MediaStore.ExtraOutput);
                Directory.CreateDirectory(Path.GetDirectoryName(destinazione));
                File.Copy(Photo(), destinazione, true);
                Line((intent.Action == Intent.ActionPick ? "gallery picks " : "camera takes ") + Path.GetFileName(destinazione));
                risultato = Result.Ok;
            }
            else if (intent.Action == Android.Gms.Wallet.PaymentData.ActionLoadPaymentData)
            {
                // The sheet is shown and the user closes it without paying.
                Line("Google Pay sheet: " + intent.GetStringExtra(Android.Gms.Wallet.PaymentData.ExtraRequest) + " -> closed, no payment");
            }
            else
            {
                Line("no app for " + intent.Action + " " + intent.Data);
            }

            // A negative request code means that no result is wanted; a result that is wanted is
            // posted to the main looper, so it reaches OnActivityResult after StartActivity has
            // returned.
            if (requestCode >= 0 && da is Activity activity)
                new Handler(Looper.MainLooper).Post(() => activity.SendActivityResult(requestCode, risultato, dati));
        }

        /// <summary>A 1x1 PNG in the data folder, the one photo on the phone.</summary>
        static string Photo()
        {
            if (PhotoFile != null)
                return PhotoFile;
            string file = Path.Combine(DataDir, "DCIM", "photo.png");
            if (!File.Exists(file))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllBytes(file, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg=="));
            }
            return file;
        }

        /// <summary>Clears what one run of the app leaves on the phone (the next app start begins fresh).</summary>
        public static void Reset()
        {
            lock (blocco)
            {
                Lines.Clear();
                eventi.Clear();
                promemoria.Clear();
                notifiche = 0;
                CurrentActivity = null;
            }
        }
    }
}
