// Stand-in phone, the host side: each start runs the app in a fresh load context (the app, Xamarin.Forms
// and the stand-ins keep static state), so tests can start the app again and again in one process. Only
// strings cross between the host and the phone engine inside.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;

namespace Phone
{
    public sealed class PhoneHost : IDisposable
    {
        readonly object engine;
        readonly Type tipo;

        PhoneHost(object engine)
        {
            this.engine = engine;
            tipo = engine.GetType();
        }

        /// <summary>Starts the app with the options of the command line (--server HOST:PORT, --package, --data, --tablet, --lang CODE, --position LAT,LON); output gets each [phone] line as it happens.</summary>
        public static PhoneHost Start(string[] options, Action<string> output = null)
        {
            var contesto = new AppLoadContext(options);
            Assembly phone = contesto.LoadFromAssemblyName(typeof(PhoneHost).Assembly.GetName());
            object engine = Activator.CreateInstance(phone.GetType("Phone.Engine"));
            var host = new PhoneHost(engine);
            host.Call("Start", options, output ?? (_ => { }));
            return host;
        }

        /// <summary>Runs one command (tap N, type N text, pick N index, date N dd/MM/yyyy, time N HH:mm, toggle N, tab N, back, wait S, show, sleep, resume, push k=v;..., quit) and returns the screen.</summary>
        public string Do(string command) => (string)Call("Do", command);

        public string Screen() => (string)Call("Screen");

        /// <summary>Lets the app run until its screen contains the text; returns the screen, or throws TimeoutException with it.</summary>
        public string WaitFor(string text, double seconds = 20)
        {
            string screen = (string)Call("WaitFor", text, seconds);
            if (!screen.Contains(text))
                throw new TimeoutException("\"" + text + "\" not on the screen after " + seconds + "s:\n" + screen);
            return screen;
        }

        /// <summary>The [phone] lines written so far (what the phone's other apps did).</summary>
        public IReadOnlyList<string> Lines => (string[])Call("Lines");

        /// <summary>Puts the app to sleep and stops the phone.</summary>
        public void Stop() => Call("Stop");

        public void Dispose() => Stop();

        object Call(string nome, params object[] argomenti)
        {
            try
            {
                return tipo.GetMethod(nome).Invoke(engine, argomenti);
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        /// <summary>Loads the app's own assemblies, Xamarin.Forms and the stand-ins anew; the rest is shared with the host.</summary>
        sealed class AppLoadContext : AssemblyLoadContext
        {
            static readonly string[] propri = { "Phone", "DalriBex", "Mono.Android", "Xamarin.", "Rg.Plugins.Popup", "Acr.UserDialogs", "Syncfusion.", "Plugin.", "FFImageLoading", "ImageCircle", "DLToolkit" };
            readonly string cartella = AppContext.BaseDirectory;
            readonly string[] extra;

            public AppLoadContext(string[] options) : base("phone-app")
            {
                // a scratch app named with --activity "Type, Assembly" is the app's own too
                int i = Array.IndexOf(options, "--activity");
                extra = i >= 0 && i + 1 < options.Length && options[i + 1].Contains(",") ? new[] { options[i + 1].Split(',')[1].Trim() } : new string[0];
            }

            protected override Assembly Load(AssemblyName nome)
            {
                if (!propri.Concat(extra).Any(p => nome.Name == p || p.EndsWith(".") && nome.Name.StartsWith(p) || nome.Name.StartsWith(p + ".")))
                    return null;
                string file = Path.Combine(cartella, nome.Name + ".dll");
                return File.Exists(file) ? LoadFromAssemblyPath(file) : null;
            }
        }
    }
}
