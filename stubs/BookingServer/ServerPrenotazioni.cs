// Stand-in for the shop's booking server: HttpListener on 127.0.0.1, the request shapes of DataReader, and the small API the tests use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace BookingServer
{
    public partial class ServerPrenotazioni : IDisposable
    {
        public const string DemoKeyIt = "DEMO_ACCOUNT_KEY_IT";
        public const string DemoKeyEn = "DEMO_ACCOUNT_KEY_EN";

        static readonly JsonSerializerSettings Impostazioni = new JsonSerializerSettings
        {
            DateFormatString = "yyyy-MM-dd'T'HH:mm:ss",
            NullValueHandling = NullValueHandling.Ignore
        };

        readonly object blocco = new object();
        readonly Dati dati;
        readonly Dictionary<string, int> chiamate = new Dictionary<string, int>();
        HttpListener listener;

        public int Porta { get; private set; }
        /// <summary>
        /// When true, every command is written to the console.
        /// </summary>
        public bool Registro { get; set; }
        /// <summary>
        /// The language ({L} of /$1/{L}) of the last request that carried one.
        /// </summary>
        public string Lingua { get; private set; }

        ServerPrenotazioni(Dati dati)
        {
            this.dati = dati;
        }

        /// <summary>
        /// Starts the server on 127.0.0.1:porta (0 = a free port) with the data of shop.json.
        /// </summary>
        public static ServerPrenotazioni Avvia(int porta)
        {
            ServerPrenotazioni server = new ServerPrenotazioni(Dati.Carica(Path.Combine(AppContext.BaseDirectory, "shop.json")));
            if (porta == 0)
            {
                TcpListener libera = new TcpListener(IPAddress.Loopback, 0);
                libera.Start();
                porta = ((IPEndPoint)libera.LocalEndpoint).Port;
                libera.Stop();
            }
            server.Porta = porta;
            server.listener = new HttpListener();
            server.listener.Prefixes.Add("http://127.0.0.1:" + porta + "/");
            server.listener.Prefixes.Add("http://localhost:" + porta + "/");
            server.listener.Start();
            Task.Run(server.Ascolta);
            return server;
        }

        public void Ferma()
        {
            try
            {
                listener?.Stop();
                listener?.Close();
            }
            catch (Exception)
            {
            }
            listener = null;
        }

        public void Dispose()
        {
            Ferma();
        }

        async Task Ascolta()
        {
            HttpListener l = listener;
            while (l != null && l.IsListening)
            {
                HttpListenerContext contesto;
                try
                {
                    contesto = await l.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Rispondi(contesto));
            }
        }

        /// <summary>
        /// POST /$1 (Request2), /$1/{L} (Request), /$1/{L}/{token} (buffer), /$1/{token} (image).
        /// Everything else, the photos under /foto included, answers 404.
        /// </summary>
        void Rispondi(HttpListenerContext contesto)
        {
            int codice = 200;
            string risposta = "";
            try
            {
                HttpListenerRequest richiesta = contesto.Request;
                MemoryStream ms = new MemoryStream();
                richiesta.InputStream.CopyTo(ms);
                byte[] corpo = ms.ToArray();
                string percorso = richiesta.RawUrl ?? "";

                if (richiesta.HttpMethod != "POST" || !(percorso == "/$1" || percorso.StartsWith("/$1/")))
                {
                    codice = 404;
                }
                else
                {
                    string resto = percorso.Length > 3 ? percorso.Substring(4) : "";
                    if (resto.Length > 0 && char.IsDigit(resto[0]) && (resto.Length == 1 || resto[1] == '/'))
                    {
                        Lingua = resto.Substring(0, 1);
                    }
                    string testo;
                    string carico = null;
                    byte[] immagine = null;
                    if (resto == "" || (resto.Length == 1 && char.IsDigit(resto[0])))
                    {
                        testo = Decodifica(Encoding.ASCII.GetString(corpo));
                    }
                    else if (resto.Length > 2 && char.IsDigit(resto[0]) && resto[1] == '/')
                    {
                        testo = Decodifica(resto.Substring(2));
                        carico = Decodifica(Encoding.ASCII.GetString(corpo));
                    }
                    else
                    {
                        testo = Decodifica(resto);
                        immagine = corpo;
                    }
                    lock (blocco)
                    {
                        risposta = Esegui(testo, carico, immagine);
                    }
                }
            }
            catch (Exception ex)
            {
                codice = 400;
                Console.Error.WriteLine("[server] richiesta non valida: " + ex.Message);
            }
            try
            {
                byte[] uscita = Encoding.ASCII.GetBytes(codice == 200 ? Convert.ToBase64String(Encoding.UTF8.GetBytes(risposta ?? "")) : "");
                contesto.Response.StatusCode = codice;
                contesto.Response.ContentType = "text/plain";
                contesto.Response.ContentLength64 = uscita.Length;
                contesto.Response.OutputStream.Write(uscita, 0, uscita.Length);
                contesto.Response.OutputStream.Close();
            }
            catch (Exception)
            {
            }
        }

        static string Decodifica(string base64)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64.Trim()));
        }

        static string Json(object valore)
        {
            return JsonConvert.SerializeObject(valore, Impostazioni);
        }

        static string Giorno(DateTime d)
        {
            return d.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
        }

        static string Ora(DateTime d)
        {
            return d.ToString("HH:mm", CultureInfo.InvariantCulture);
        }

        static DateTime? Data(string testo, string formato)
        {
            DateTime d;
            if (DateTime.TryParseExact((testo ?? "").Trim(), formato, CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
            {
                return d;
            }
            return null;
        }

        static double? Numero(string testo)
        {
            double d;
            if (double.TryParse((testo ?? "").Trim().Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
            {
                return d;
            }
            return null;
        }

        static int Intero(string testo)
        {
            int i;
            return int.TryParse((testo ?? "").Trim(), out i) ? i : 0;
        }

        /// <summary>
        /// The stamp LastUpdateGet returns: strictly increasing, at least one second apart.
        /// </summary>
        static void Aggiorna(Negozio n)
        {
            DateTime adesso = DateTime.Now;
            adesso = adesso.AddTicks(-(adesso.Ticks % TimeSpan.TicksPerSecond));
            n.UltimoAggiornamento = adesso > n.UltimoAggiornamento ? adesso : n.UltimoAggiornamento.AddSeconds(1);
        }

        Negozio NegozioDi(string key)
        {
            if (key == null || key == DemoKeyIt || key == DemoKeyEn)
            {
                return dati.Negozi.FirstOrDefault();
            }
            return dati.Negozi.FirstOrDefault(x => x.Key == key);
        }

        #region API for the tests: read-only copies of the state, and changes made as another customer or the shop would

        public string UltimoAggiornamento(string key = null)
        {
            lock (blocco) { return NegozioDi(key).UltimoAggiornamento.ToString("ddMMyyHHmmss", CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// How many requests of the command (e.g. LastUpdateGet) have come so far.
        /// </summary>
        public int Chiamate(string comando)
        {
            lock (blocco) { return chiamate.TryGetValue(comando, out int n) ? n : 0; }
        }

        public int VersioneMagazzino(string key = null)
        {
            lock (blocco) { return NegozioDi(key).VersioneMagazzino; }
        }

        public List<Prenotazione> Prenotazioni(string key = null)
        {
            lock (blocco) { return NegozioDi(key).Prenotazioni.OrderBy(x => x.Inizio).Select(x => x.Copia()).ToList(); }
        }

        public List<RichiestaAttesa> ListaAttesa(string key = null)
        {
            lock (blocco) { return NegozioDi(key).ListaAttesa.Select(x => x.Copia()).ToList(); }
        }

        public Dictionary<string, string> Carrelli(string key = null)
        {
            lock (blocco) { return new Dictionary<string, string>(NegozioDi(key).Carrelli); }
        }

        public List<Ordine> Ordini(string key = null)
        {
            lock (blocco) { return NegozioDi(key).Ordini.Select(x => x.Copia()).ToList(); }
        }

        public List<Buono> Buoni(string key = null)
        {
            lock (blocco) { return NegozioDi(key).Buoni.Select(x => x.Copia()).ToList(); }
        }

        public List<Cliente> Clienti(string key = null)
        {
            lock (blocco) { return NegozioDi(key).Clienti.Select(x => x.Copia()).ToList(); }
        }

        public List<NotificaCliente> Notifiche(string key = null)
        {
            lock (blocco) { return NegozioDi(key).Notifiche.Select(x => x.Copia()).ToList(); }
        }

        public List<Recensione> Recensioni(string key = null)
        {
            lock (blocco) { return NegozioDi(key).Recensioni.Select(x => x.Copia()).ToList(); }
        }

        public List<Prodotto> Prodotti(string key = null)
        {
            lock (blocco) { return JsonConvert.DeserializeObject<List<Prodotto>>(JsonConvert.SerializeObject(NegozioDi(key).Prodotti)); }
        }

        /// <summary>
        /// The customer's fidelity card as the app receives it (points are kept on the server).
        /// </summary>
        public Fidelity Punti(string username, string key = null)
        {
            lock (blocco)
            {
                Negozio n = NegozioDi(key);
                return FidelityDi(n, n.ClienteDi(username));
            }
        }

        /// <summary>
        /// The photo stored by AccountImgSet, or null.
        /// </summary>
        public byte[] Foto(string username, int fotoId = 1, string key = null)
        {
            lock (blocco)
            {
                byte[] foto;
                return NegozioDi(key).Foto.TryGetValue(username + "_" + fotoId, out foto) ? foto : null;
            }
        }

        /// <summary>
        /// A booking made by another customer or by the shop (walk-in names are fine). Answers
        /// "OK" or the refusal the app would see.
        /// </summary>
        public string AggiungiPrenotazione(string username, string operatore, DateTime inizio, int servizio, string nota = "", string key = null)
        {
            lock (blocco)
            {
                Negozio n = NegozioDi(key);
                return Prenota(n, username, n.ClienteDi(username), inizio, servizio, operatore, nota ?? "", 0, null) ?? "OK";
            }
        }

        /// <summary>
        /// The shop deletes a booking (as when a customer cancels by phone).
        /// </summary>
        public bool EliminaPrenotazione(string operatore, DateTime inizio, string key = null)
        {
            lock (blocco)
            {
                Negozio n = NegozioDi(key);
                Prenotazione p = n.Prenotazioni.FirstOrDefault(x => x.Operatore == operatore && x.Inizio == inizio);
                if (p == null)
                {
                    return false;
                }
                Cancella(n, p);
                return true;
            }
        }

        /// <summary>
        /// The shop activates a customer waiting for activation.
        /// </summary>
        public bool AttivaCliente(string username, string key = null)
        {
            lock (blocco)
            {
                Negozio n = NegozioDi(key);
                Cliente c = n.ClienteDi(username);
                if (c == null)
                {
                    return false;
                }
                c.Stato = "ATTIVO";
                Aggiorna(n);
                return true;
            }
        }

        /// <summary>
        /// The shop writes a chat line on a booking.
        /// </summary>
        public bool NotaNegozio(string operatore, DateTime inizio, string testo, string key = null)
        {
            lock (blocco)
            {
                Negozio n = NegozioDi(key);
                Prenotazione p = n.Prenotazioni.FirstOrDefault(x => x.Operatore == operatore && x.Inizio == inizio);
                if (p == null)
                {
                    return false;
                }
                AggiungiChat(p, 0, testo);
                Aggiorna(n);
                return true;
            }
        }

        /// <summary>
        /// The shop changes its settings or a customer's data (payment methods per weekday, discount,
        /// fidelity dates, customer state, opening message, minimum app version...), as from its own
        /// management program.
        /// </summary>
        public void ImpostaNegozio(Action<Negozio> cambia, string key = null)
        {
            lock (blocco)
            {
                Negozio n = NegozioDi(key);
                cambia(n);
                Aggiorna(n);
            }
        }

        /// <summary>
        /// The shop changes the stock of a product.
        /// </summary>
        public bool ImpostaGiacenza(int prodottoId, int quantita, string key = null)
        {
            lock (blocco)
            {
                Negozio n = NegozioDi(key);
                Prodotto p = n.Prodotti.FirstOrDefault(x => x.Id == prodottoId);
                if (p == null)
                {
                    return false;
                }
                p.QtMagazzino = quantita;
                n.VersioneMagazzino++;
                Aggiorna(n);
                return true;
            }
        }

        #endregion
    }
}
