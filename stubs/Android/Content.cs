// Stand-in for Android's Android.Content (Intent, shared preferences, the content resolver) and
// Android.Net.Uri: only what the app's head, its Droid classes and the plug-in stand-ins use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.StandIn;

namespace Android.Net
{
    public class Uri
    {
        readonly string testo;
        Uri(string testo) { this.testo = testo; }

        public static Uri Parse(string uriString) => new Uri(uriString);
        public string Scheme => testo.Contains(":") ? testo.Substring(0, testo.IndexOf(':')) : null;
        public override string ToString() => testo;
    }
}

namespace Android.Content
{
    public enum FileCreationMode
    {
        Private = 0,
    }

    public class Intent
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionPick = "android.intent.action.PICK";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraTitle = "android.intent.extra.TITLE";
        public const string ExtraIntent = "android.intent.extra.INTENT";

        readonly Dictionary<string, object> extras = new Dictionary<string, object>();

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; set; }

        public Intent SetType(string type) { Type = type; return this; }
        public Intent PutExtra(string name, string value) { extras[name] = value; return this; }
        public Intent PutExtra(string name, Intent value) { extras[name] = value; return this; }
        public string GetStringExtra(string name) => extras.TryGetValue(name, out object v) ? v as string : null;
        public Intent GetIntentExtra(string name) => extras.TryGetValue(name, out object v) ? v as Intent : null;

        public static Intent CreateChooser(Intent target, string title)
        {
            return new Intent(ActionChooser).PutExtra(ExtraIntent, target).PutExtra(ExtraTitle, title);
        }
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor Remove(string key);
        bool Commit();
        void Apply();
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        bool Contains(string key);
        ISharedPreferencesEditor Edit();
    }

    /// <summary>A preferences file in the app's data folder (shared_prefs/NAME.xml), as Android keeps it.</summary>
    class SharedPreferences : ISharedPreferences
    {
        static readonly object blocco = new object();
        readonly string file;

        SharedPreferences(string file) { this.file = file; }

        public static SharedPreferences Open(string name)
        {
            return new SharedPreferences(Path.Combine(PhoneDevice.DataDir, "shared_prefs", name + ".xml"));
        }

        /// <summary>
        /// Loads the file again on every read, unlike Android, which keeps the values in memory
        /// after the first load.
        /// </summary>
        Dictionary<string, string> Leggi()
        {
            if (!File.Exists(file))
                return new Dictionary<string, string>();
            return XDocument.Load(file).Root.Elements("string").ToDictionary(e => (string)e.Attribute("name"), e => e.Value);
        }

        public string GetString(string key, string defValue)
        {
            lock (blocco)
                return Leggi().TryGetValue(key, out string v) ? v : defValue;
        }

        public bool Contains(string key)
        {
            lock (blocco)
                return Leggi().ContainsKey(key);
        }

        public ISharedPreferencesEditor Edit() => new Editor(this);

        class Editor : ISharedPreferencesEditor
        {
            readonly SharedPreferences prefs;
            readonly List<Action<Dictionary<string, string>>> modifiche = new List<Action<Dictionary<string, string>>>();

            public Editor(SharedPreferences prefs) { this.prefs = prefs; }

            public ISharedPreferencesEditor PutString(string key, string value)
            {
                modifiche.Add(d => { if (value == null) d.Remove(key); else d[key] = value; });
                return this;
            }

            public ISharedPreferencesEditor Remove(string key)
            {
                modifiche.Add(d => d.Remove(key));
                return this;
            }

            public bool Commit()
            {
                lock (blocco)
                {
                    var valori = prefs.Leggi();
                    foreach (var m in modifiche)
                        m(valori);
                    Directory.CreateDirectory(Path.GetDirectoryName(prefs.file));
                    new XDocument(new XElement("map", valori.Select(kv => new XElement("string", new XAttribute("name", kv.Key), kv.Value)))).Save(prefs.file);
                }
                // Always true here, because a failed write throws instead. Android's Commit
                // returns false when the write fails.
                return true;
            }

            /// <summary>
            /// Writes at once on the calling thread in this stub. Android's Apply updates memory
            /// right away and writes the file in the background.
            /// </summary>
            public void Apply() => Commit();
        }
    }

    public class ContentValues
    {
        internal readonly Dictionary<string, object> Valori = new Dictionary<string, object>();

        public void Put(string key, string value) => Valori[key] = value;
        public void Put(string key, long value) => Valori[key] = value;
        public void Put(string key, int value) => Valori[key] = value;
        public void Put(string key, bool value) => Valori[key] = value;
    }

    /// <summary>The phone's content providers: only its calendar (events and their reminders).</summary>
    public class ContentResolver
    {
        internal static readonly ContentResolver Instance = new ContentResolver();

        public Android.Net.Uri Insert(Android.Net.Uri uri, ContentValues values)
        {
            long id = PhoneDevice.CalendarInsert(uri.ToString(), values.Valori);
            return Android.Net.Uri.Parse(uri + "/" + id);
        }

        /// <summary>Deletes the rows of the table whose columns equal the values given for the '?' of "a = ? AND b = ?".</summary>
        public int Delete(Android.Net.Uri uri, string where, string[] selectionArgs)
        {
            return PhoneDevice.CalendarDelete(uri.ToString(), where, selectionArgs);
        }
    }
}
