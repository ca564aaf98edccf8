// Test helper: the booking server stand-in on a free loopback port and the app started through
// MainActivity on the stand-in phone, with a fresh data folder; commands go through the phone's own code.
using System;
using System.IO;
using System.Linq;
using BookingServer;
using Phone;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace DalriBex.Tests
{
    public sealed class Telefono : IDisposable
    {
        public readonly ServerPrenotazioni Server;
        public PhoneHost Phone { get; private set; }
        public readonly string Dati = Path.Combine(Path.GetTempPath(), "dalribex-test-" + Guid.NewGuid().ToString("N"));
        readonly string[] opzioni;

        static Telefono()
        {
            // the app picks its language from the phone's; the tests read the English texts
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = new System.Globalization.CultureInfo("en-GB");
        }

        public Telefono(bool conServer = true, params string[] opzioni)
        {
            Server = conServer ? ServerPrenotazioni.Avvia(0) : null;
            this.opzioni = opzioni;
            Avvia();
        }

        /// <summary>Starts the app (again) on the same phone data folder.</summary>
        public void Avvia()
        {
            string server = "127.0.0.1:" + (Server != null ? Server.Porta : 1);
            Phone = PhoneHost.Start(new[] { "--server", server, "--data", Dati }.Concat(opzioni).ToArray());
        }

        public void Riavvia()
        {
            Phone.Stop();
            Avvia();
        }

        public string Do(string comando) => Phone.Do(comando);

        public string Attendi(string testo, double secondi = 20) => Phone.WaitFor(testo, secondi);

        /// <summary>Lets the app run until the screen meets the condition; returns that screen.</summary>
        public string AttendiChe(Func<string, bool> condizione, double secondi = 30)
        {
            DateTime fine = DateTime.Now.AddSeconds(secondi);
            string schermo = Phone.Screen();
            while (!condizione(schermo))
            {
                if (DateTime.Now > fine)
                    throw new TimeoutException("condition not met after " + secondi + "s:\n" + schermo);
                schermo = Do("wait 0.5");
            }
            return schermo;
        }

        /// <summary>Lets the app run until the screen stays the same for a second (the grid adds its columns one by one); returns that screen.</summary>
        public string Fermo(double secondi = 20)
        {
            DateTime fine = DateTime.Now.AddSeconds(secondi);
            string prima = Phone.Screen(), ora;
            while ((ora = Do("wait 1")) != prima && DateTime.Now < fine)
                prima = ora;
            return ora;
        }

        /// <summary>Runs the command on the action numbered on the screen's line holding the text.</summary>
        public string Tocca(string testo, string comando = "tap", string argomento = null)
        {
            return Do(comando + " " + Numero(testo) + (argomento != null ? " " + argomento : ""));
        }

        public string Numero(string testo)
        {
            // the app may still be on its way to the screen that holds the action
            Func<string, string> trova = s => s.Split('\n').FirstOrDefault(r => r.Contains(testo) && r.Contains("["));
            string riga;
            try { riga = trova(AttendiChe(s => trova(s) != null, 20)); }
            catch (TimeoutException) { throw new InvalidOperationException("no action with \"" + testo + "\" on the screen:\n" + Phone.Screen()); }
            // the last number on the line is the view itself, the ones before it its row or container
            int i = riga.Substring(0, riga.IndexOf(testo)).LastIndexOf('[');
            return riga.Substring(i + 1, riga.IndexOf(']', i) - i - 1);
        }

        /// <summary>Brings up the account popup, returning its screen: a first launch may open it by itself, else it is the Account tab's + (its image is per package).</summary>
        public string ApriScelta(string voce = "EXISTING ACCOUNT", double secondi = 3)
        {
            try { return Attendi(voce, secondi); }
            catch (TimeoutException) { Do("tab 4"); return Tocca("image Add"); }
        }

        /// <summary>Taps a choice of the account popup.</summary>
        public string ScegliAccount(string voce = "EXISTING ACCOUNT", double secondi = 3)
        {
            ApriScelta(voce, secondi);
            return Tocca(voce);
        }

        /// <summary>Signs in as an existing customer of Salone Demo, the way a user does from the Account tab.</summary>
        public string Accedi(string username = "mario", string password = "mario123")
        {
            ScegliAccount();
            Tocca("HAIR SALON");
            Tocca("(Username)", "type", username);
            Tocca("(Password)", "type", password);
            return Tocca("(LOGIN)");
        }

        /// <summary>Signs in as mario and picks the service: the grid shows.</summary>
        public string Griglia(string servizio = "Taglio uomo")
        {
            Accedi();
            Attendi("CHOOSE A SERVICE");
            Tocca(servizio);
            Attendi("image Marco.jpg");
            return Fermo();
        }

        public void Dispose()
        {
            try { Phone?.Stop(); } catch (Exception) { }
            Server?.Dispose();
            try { Directory.Delete(Dati, true); } catch (Exception) { }
        }
    }
}
