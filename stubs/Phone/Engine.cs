// Stand-in phone, the engine inside the app's load context: sets the phone up from the options, stores the
// server as the app's own settings, runs the UI thread (the looper of stubs/Android) and the activity as
// Android does, tells pages they appear or disappear as the platform does, and runs the typed commands on
// the UI thread, answering with the screen as text (Schermo).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using System.Threading;
using System.Threading.Tasks;
using Activity = Android.App.Activity;
using Instrumentation = Android.App.Instrumentation;
using Android.OS;
using Android.StandIn;
using Firebase.Messaging;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Phone
{
    public class Engine
    {
        readonly object blocco = new object();
        readonly List<string> righe = new List<string>();
        readonly Instrumentation sistema = new Instrumentation();
        Action<string> output;
        Looper looper;
        Thread uiThread;
        Activity activity;
        List<object> bersagli = new List<object>();
        List<Page> visibili = new List<Page>();
        int messaggi;
        bool aggiornando;

        /// <summary>A command the phone cannot run: shown as one line on top of the screen.</summary>
        class ErroreComando : Exception
        {
            public ErroreComando(string messaggio) : base(messaggio) { }
        }

        public void Start(string[] options, Action<string> output)
        {
            string server = null, dati = null, lingua = null, attivita = "DalriBex.Droid.MainActivity, DalriBex.Droid", pacchetto = "com.zenrevio.dalribex";
            bool tablet = false;
            double? lat = null, lon = null;
            for (int i = 0; i < options.Length; i++)
            {
                string o = options[i];
                Func<string> valore = () => i + 1 < options.Length ? options[++i] : throw new ArgumentException(o + " needs a value");
                switch (o)
                {
                    case "--server": server = valore(); break;
                    case "--package": pacchetto = valore(); break;
                    case "--data": dati = valore(); break;
                    case "--activity": attivita = valore(); break;
                    case "--tablet": tablet = true; break;
                    case "--lang": lingua = valore(); break;
                    case "--position":
                        string[] p = valore().Split(',');
                        if (p.Length != 2 || !double.TryParse(p[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double la)
                            || !double.TryParse(p[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double lo))
                            throw new ArgumentException("--position wants LAT,LON");
                        lat = la;
                        lon = lo;
                        break;
                    default: throw new ArgumentException("unknown option " + o);
                }
            }
            string host = null, porta = null;
            if (server != null)
            {
                int due = server.LastIndexOf(':');
                if (due <= 0 || !int.TryParse(server.Substring(due + 1), out int n) || n < 1 || n > 65535)
                    throw new ArgumentException("--server wants HOST:PORT");
                host = server.Substring(0, due);
                porta = n.ToString(CultureInfo.InvariantCulture);
            }
            // the phone's language: the culture of the UI thread, where the app starts
            CultureInfo cultura = lingua != null ? new CultureInfo(lingua) : null;
            if (string.IsNullOrWhiteSpace(pacchetto))
                throw new ArgumentException("--package wants a name");
            Type tipo = TipoAttivita(attivita);

            PhoneDevice.Reset();
            if (dati != null)
                PhoneDevice.DataDir = Path.GetFullPath(dati);
            PhoneDevice.PackageName = pacchetto;
            PhoneDevice.Tablet = tablet;
            PhoneDevice.Latitude = lat;
            PhoneDevice.Longitude = lon;
            Directory.CreateDirectory(PhoneDevice.DataDir);
            // as on Android, the app's MyDocuments is its files folder and ApplicationData files/.config:
            // .NET takes them from XDG_CONFIG_HOME and the documents folder named in its user-dirs.dirs
            string config = Path.Combine(PhoneDevice.DataDir, "files", ".config");
            Directory.CreateDirectory(config);
            File.WriteAllText(Path.Combine(config, "user-dirs.dirs"), "XDG_DOCUMENTS_DIR=\"" + Path.Combine(PhoneDevice.DataDir, "files") + "\"\n");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            // the app keeps pool threads blocked in its polling loops (Task.Delay(..).Wait()); its short Task.Run work
            // must still start at once, as its timings expect (a popup's 100 ms set-up within the 200 ms push)
            ThreadPool.GetMinThreads(out int lavoro, out int io);
            ThreadPool.SetMinThreads(Math.Max(lavoro, 64), io);
            this.output = output;
            PhoneDevice.LineAdded += Riga;
            // as the app's hidden server switch does; without --server, a phone that has none stored gets
            // this machine's server, so the address built into the app is never called
            if (host == null && Xamarin.Essentials.Preferences.Get("LastServer", "") == "")
            {
                host = "127.0.0.1";
                porta = "2806";
            }
            if (host != null)
            {
                Xamarin.Essentials.Preferences.Set("LastServer", host);
                Xamarin.Essentials.Preferences.Set("LastPort", porta);
            }

            var pronto = new ManualResetEventSlim();
            uiThread = new Thread(() =>
            {
                if (cultura != null)
                    Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = cultura;
                Looper.PrepareMainLooper();
                pronto.Set();
                Looper.Loop();
            }) { IsBackground = true, Name = "phone main" };
            uiThread.Start();
            pronto.Wait();
            looper = Looper.MainLooper;
            looper.MessageDone += DopoMessaggio;

            Exception errore = SuUi(() =>
            {
                activity = (Activity)Activator.CreateInstance(tipo);
                sistema.CallActivityOnCreate(activity, null);
                sistema.CallActivityOnStart(activity);
                sistema.CallActivityOnResume(activity);
            });
            if (errore != null)
            {
                Spegni();
                ExceptionDispatchInfo.Capture(errore).Throw();
            }
            Assesta();
            Screen();
        }

        static Type TipoAttivita(string nome)
        {
            string[] parti = nome.Split(new[] { ',' }, 2);
            try
            {
                Assembly assembly = AssemblyLoadContext.GetLoadContext(typeof(Engine).Assembly).LoadFromAssemblyName(new AssemblyName(parti[1].Trim()));
                Type tipo = assembly.GetType(parti[0].Trim(), true);
                if (typeof(Activity).IsAssignableFrom(tipo))
                    return tipo;
            }
            catch (Exception)
            {
            }
            throw new ArgumentException("--activity wants \"Type, Assembly\" of an activity: " + nome);
        }

        void Riga(string riga)
        {
            lock (blocco)
                righe.Add(riga);
            output?.Invoke(riga);
        }

        public string[] Lines()
        {
            lock (blocco)
                return righe.ToArray();
        }

        public string Screen()
        {
            if (looper == null)
                return "(the phone is off)";
            return Disegna(null);
        }

        public string WaitFor(string text, double seconds)
        {
            DateTime fine = DateTime.UtcNow.AddSeconds(seconds);
            string schermo = Screen();
            while (!schermo.Contains(text) && DateTime.UtcNow < fine)
            {
                Thread.Sleep(100);
                schermo = Screen();
            }
            return schermo;
        }

        public string Do(string command)
        {
            if (looper == null)
                return "(the phone is off)";
            string comando = (command ?? "").Trim();
            string[] parole = comando.Split(new[] { ' ' }, 2);
            string resto = parole.Length > 1 ? parole[1].Trim() : "";
            string errore = null;
            try
            {
                switch (parole[0])
                {
                    case "quit":
                        Stop();
                        return "(the phone is off)";
                    case "show":
                    case "":
                        break;
                    case "wait":
                        if (!double.TryParse(resto, NumberStyles.Float, CultureInfo.InvariantCulture, out double s) || s < 0)
                            throw new ErroreComando("wait SECONDS");
                        Thread.Sleep(TimeSpan.FromSeconds(s));
                        break;
                    case "push":
                        Push(resto);
                        break;
                    default:
                        Exception ex = SuUi(() => Comanda(parole[0], resto));
                        if (ex != null)
                            ExceptionDispatchInfo.Capture(ex).Throw();
                        break;
                }
            }
            catch (ErroreComando ex)
            {
                errore = "error: " + ex.Message;
            }
            catch (Exception ex)
            {
                errore = "app error: " + ex.GetType().Name + ": " + ex.Message;
                PhoneDevice.Line(errore);
            }
            Assesta();
            return Disegna(errore);
        }

        /// <summary>Puts the app to sleep (as the activity's pause does) and switches the phone off.</summary>
        public void Stop()
        {
            if (looper == null)
                return;
            try
            {
                SuUi(() => sistema.CallActivityOnPause(activity), 10);
            }
            catch (Exception)
            {
            }
            Spegni();
        }

        void Spegni()
        {
            looper.MessageDone -= DopoMessaggio;
            looper.Quit();
            if (Thread.CurrentThread != uiThread)
                uiThread.Join(5000);
            PhoneDevice.LineAdded -= Riga;
            looper = null;
        }

        // ---- the UI thread

        /// <summary>Runs the work on the UI thread and waits for it; returns what it threw.</summary>
        Exception SuUi(Action azione, double secondi = 30)
        {
            Exception errore = null;
            var fatto = new ManualResetEventSlim();
            if (!new Handler(looper).Post(() =>
            {
                try { azione(); }
                catch (Exception ex) { errore = ex; }
                finally { fatto.Set(); }
            }))
                throw new InvalidOperationException("the phone is off");
            if (!fatto.Wait(TimeSpan.FromSeconds(secondi)))
                throw new TimeoutException("the app's UI thread does not answer");
            return errore;
        }

        string Disegna(string errore)
        {
            string testo = null;
            Exception ex = SuUi(() =>
            {
                var schermo = new Schermo();
                testo = schermo.Disegna();
                bersagli = schermo.Bersagli;
            });
            if (ex != null)
                testo = "(the screen cannot be drawn: " + ex.GetType().Name + ": " + ex.Message + ")";
            return errore == null ? testo : errore + "\n" + testo;
        }

        /// <summary>Waits until the UI thread has run all it had and stayed quiet a moment (and no loading shows, no popup is still appearing).</summary>
        void Assesta()
        {
            DateTime fine = DateTime.UtcNow.AddSeconds(5);
            while (DateTime.UtcNow < fine && looper != null)
            {
                int prima = Volatile.Read(ref messaggi);
                SuUi(() => { });
                Thread.Sleep(150);
                if (Volatile.Read(ref messaggi) == prima + 1 && Acr.UserDialogs.UserDialogs.LoadingTitle == null && !PopupNavigation.Animando)
                    return;
            }
        }

        /// <summary>After each message of the UI thread: the pages now on the screen appear, the ones gone disappear.</summary>
        void DopoMessaggio()
        {
            Interlocked.Increment(ref messaggi);
            if (aggiornando)
                return;
            aggiornando = true;
            try
            {
                for (int giro = 0; giro < 5; giro++)
                {
                    List<Page> ora = Schermo.Catena(Schermo.PaginaSotto());
                    if (ora.SequenceEqual(visibili))
                        break;
                    List<Page> prima = visibili;
                    visibili = ora;
                    foreach (Page p in prima.Where(p => !ora.Contains(p)).Reverse())
                        Avvisa(p.SendDisappearing);
                    foreach (Page p in ora.Where(p => !prima.Contains(p)))
                        Avvisa(p.SendAppearing);
                }
            }
            finally
            {
                aggiornando = false;
            }
        }

        static void Avvisa(Action azione)
        {
            try
            {
                azione();
            }
            catch (Exception ex)
            {
                PhoneDevice.Line("app error: " + ex.GetType().Name + ": " + ex.Message);
            }
        }

        // ---- the commands (on the UI thread)

        void Comanda(string nome, string resto)
        {
            string[] parti = resto.Split(new[] { ' ' }, 2);
            string n = parti[0], argomento = parti.Length > 1 ? parti[1] : "";
            switch (nome)
            {
                case "tap":
                    Tocca(Bersaglio(n));
                    break;
                case "type":
                    if (Bersaglio(n) is Editor)
                        Di<Editor>(n, "").SetValueFromRenderer(Editor.TextProperty, argomento);
                    else
                    {
                        Entry entry = Di<Entry>(n, "an entry");
                        entry.SetValueFromRenderer(Entry.TextProperty, argomento);
                        entry.SendCompleted();
                    }
                    break;
                case "pick":
                    Picker picker = Di<Picker>(n, "a picker");
                    if (!int.TryParse(argomento, out int indice) || indice < -1 || indice >= picker.Items.Count)
                        throw new ErroreComando("pick N INDEX, INDEX from 0 to " + (picker.Items.Count - 1));
                    picker.SetValueFromRenderer(Picker.SelectedIndexProperty, indice);
                    break;
                case "date":
                    DatePicker data = Di<DatePicker>(n, "a date picker");
                    if (!DateTime.TryParseExact(argomento, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime giorno))
                        throw new ErroreComando("date N dd/MM/yyyy");
                    data.SetValueFromRenderer(DatePicker.DateProperty, giorno);
                    break;
                case "time":
                    TimePicker ora = Di<TimePicker>(n, "a time picker");
                    if (!TimeSpan.TryParseExact(argomento, @"hh\:mm", CultureInfo.InvariantCulture, out TimeSpan orario))
                        throw new ErroreComando("time N HH:mm");
                    ora.SetValueFromRenderer(TimePicker.TimeProperty, orario);
                    break;
                case "toggle":
                    if (!(Bersaglio(n) is Switch || Bersaglio(n) is CheckBox))
                        throw new ErroreComando("[" + n + "] is not a switch or check box");
                    Tocca(Bersaglio(n));
                    break;
                case "tab":
                    TabbedPage schede = PopupNavigation.Instance.PopupStack.Count == 0 ? Schermo.Catena(Schermo.PaginaSotto()).OfType<TabbedPage>().FirstOrDefault() : null;
                    if (schede == null)
                        throw new ErroreComando("no tabs on the screen");
                    if (!int.TryParse(resto, out int scheda) || scheda < 1 || scheda > schede.Children.Count)
                        throw new ErroreComando("tab N, N from 1 to " + schede.Children.Count);
                    schede.CurrentPage = schede.Children[scheda - 1];
                    break;
                case "back":
                    Indietro();
                    break;
                case "sleep":
                    // Only the activity's pause is called here. Android also stops an activity
                    // that leaves the screen, calling onStop after onPause.
                    sistema.CallActivityOnPause(activity);
                    break;
                case "resume":
                    // Start and resume are called without a restart before them. Android calls
                    // onRestart first when it brings back a stopped activity, and after a pause
                    // alone it calls only onResume.
                    sistema.CallActivityOnStart(activity);
                    sistema.CallActivityOnResume(activity);
                    break;
                default:
                    throw new ErroreComando("unknown command " + nome + " (tap, type, pick, date, time, toggle, tab, back, wait, show, sleep, resume, push, quit)");
            }
        }

        object Bersaglio(string numero)
        {
            if (!int.TryParse(numero, out int n) || n < 1 || n > bersagli.Count)
                throw new ErroreComando("no [" + numero + "] on the screen");
            return bersagli[n - 1];
        }

        T Di<T>(string numero, string cosa) where T : VisualElement
        {
            if (!(Bersaglio(numero) is T vista))
                throw new ErroreComando("[" + numero + "] is not " + cosa);
            Attivo(vista);
            return vista;
        }

        static void Attivo(VisualElement vista)
        {
            if (!vista.IsEnabled)
                throw new ErroreComando("that view is disabled");
        }

        /// <summary>A tap, as the platform's renderer of the view hands it on.</summary>
        static void Tocca(object bersaglio)
        {
            if (bersaglio is VisualElement vista)
                Attivo(vista);
            switch (bersaglio)
            {
                case Button b:
                    b.SendPressed();
                    b.SendReleased();
                    b.SendClicked();
                    break;
                case ImageButton ib:
                    ib.SendPressed();
                    ib.SendReleased();
                    ib.SendClicked();
                    break;
                case Switch sw:
                    sw.SetValueFromRenderer(Switch.IsToggledProperty, !sw.IsToggled);
                    break;
                case CheckBox cb:
                    cb.SetValueFromRenderer(CheckBox.IsCheckedProperty, !cb.IsChecked);
                    break;
                case ToolbarItem voce:
                    if (!voce.IsEnabled)
                        throw new ErroreComando("that item is disabled");
                    ((IMenuItemController)voce).Activate();
                    break;
                case Schermo.Riga riga:
                    riga.Lista.NotifyRowTapped(riga.Indice, riga.Cella);
                    break;
                case InputView campo:
                    // a finger on a field gives it the focus (its Focused event)
                    campo.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
                    break;
                case View v when v.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                    foreach (TapGestureRecognizer tap in v.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                        tap.SendTapped(v);
                    break;
                default:
                    throw new ErroreComando("that view takes no tap (type, pick, date or time)");
            }
        }

        /// <summary>Android's back key: the top page is asked first; a root page that lets it go sends the app to the background.</summary>
        void Indietro()
        {
            IReadOnlyList<Rg.Plugins.Popup.Pages.PopupPage> popup = PopupNavigation.Instance.PopupStack;
            if (popup.Count > 0)
            {
                if (!popup[popup.Count - 1].SendBackButtonPressed())
                    PopupNavigation.Instance.PopAsync();
                return;
            }
            Page pagina = Schermo.PaginaSotto();
            if (pagina == null || pagina.SendBackButtonPressed())
                return;
            if (Application.Current.MainPage.Navigation.ModalStack.Count > 0)
            {
                Application.Current.MainPage.Navigation.PopModalAsync();
                return;
            }
            PhoneDevice.Line("back: the app goes to the background");
            // Only the pause is called here. On Android, an activity that the back key takes off
            // the screen is also stopped, with onStop after onPause.
            sistema.CallActivityOnPause(activity);
        }

        /// <summary>A push notification: Firebase creates the app's messaging service and hands it the message on a worker thread.</summary>
        void Push(string coppie)
        {
            var costruttore = new RemoteMessage.Builder(PhoneDevice.PackageName);
            foreach (string coppia in coppie.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int uguale = coppia.IndexOf('=');
                if (uguale <= 0)
                    throw new ErroreComando("push key=value;key=value");
                costruttore.AddData(coppia.Substring(0, uguale).Trim(), coppia.Substring(uguale + 1));
            }
            Type tipo = AssemblyLoadContext.GetLoadContext(typeof(Engine).Assembly).Assemblies
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException ex) { return ex.Types.Where(t => t != null).ToArray(); } })
                .FirstOrDefault(t => t.IsSubclassOf(typeof(FirebaseMessagingService)) && !t.IsAbstract);
            if (tipo == null)
                throw new ErroreComando("the app has no messaging service");
            // The service is built with its constructor alone. Android calls a service's OnCreate
            // before the service handles any work.
            var servizio = (FirebaseMessagingService)Activator.CreateInstance(tipo);
            RemoteMessage messaggio = costruttore.Build();
            try
            {
                Task.Run(() => servizio.OnMessageReceived(messaggio)).Wait();
            }
            catch (AggregateException ex)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }
        }
    }
}
