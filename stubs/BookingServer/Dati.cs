// Stand-in for the shop's booking server: the shops' data it keeps in memory, seeded from shop.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BookingServer
{
    public class Dati
    {
        public List<Negozio> Negozi { get; set; } = new List<Negozio>();

        /// <summary>
        /// Reads the seed and turns its day offsets into dates counted from today.
        /// </summary>
        public static Dati Carica(string file)
        {
            Dati dati = JsonConvert.DeserializeObject<Dati>(File.ReadAllText(file));
            foreach (Negozio n in dati.Negozi)
            {
                n.Prepara(DateTime.Today);
            }
            return dati;
        }
    }

    public class Negozio
    {
        public string Key { get; set; } = "";
        public string Nome { get; set; } = "";
        public string Indirizzo { get; set; } = "";
        public string Telefono { get; set; } = "";
        public string Prefisso { get; set; } = "";
        public string CodiceAttivita { get; set; } = "";
        public string Stato { get; set; } = "";
        public string Regione { get; set; } = "";
        public string Provincia { get; set; } = "";
        /// <summary>
        /// Package type code of LicenzeMobileGet: 0 dalribex, 1 barbier/beautyapp, 2 carwash, 3 fisio, 4 fitness, 5 other.
        /// </summary>
        public int Tipo { get; set; }
        public int TipoLicenza { get; set; }
        public string Latitudine { get; set; } = "";
        public string Longitudine { get; set; } = "";
        /// <summary>
        /// Payment method per weekday, 0 = Sunday; 0 = no payment in the app.
        /// </summary>
        public int[] MetodoPag { get; set; } = new int[7];
        public string Fee { get; set; } = "";
        public string Sconto { get; set; } = "";
        public int Valuta { get; set; }
        public int AccontoRichiesto { get; set; }
        public bool PagamentiInApp { get; set; }
        public string StripeChiavePrivata { get; set; } = "";
        public string StripeChiavePubblica { get; set; } = "";
        public string StripeAccountId { get; set; } = "";
        /// <summary>
        /// InitGet field 2: the opening message (CmpLinkSito object) or a service text with MANUTENZIONE.
        /// </summary>
        public JToken MessaggioApertura { get; set; }
        public string StellineMsg { get; set; } = "";
        public string AvvisoAccesso { get; set; } = "";
        public int VersioneApp { get; set; }
        public bool PresentaAmiciAbilitata { get; set; }
        public int PremioPresentaAmici { get; set; }
        public string PresentaAmiciCondizioni { get; set; } = "";
        /// <summary>
        /// Keys of the sibling shops (LicenzeAssociate).
        /// </summary>
        public List<string> Associate { get; set; } = new List<string>();
        public int GiorniVisibili { get; set; } = 14;
        public int PassoMinuti { get; set; } = 15;
        /// <summary>
        /// Closing days, "dd/MM" every year or "dd/MM/yyyy".
        /// </summary>
        public List<string> Festivi { get; set; } = new List<string>();
        public ImpostazioniFidelity Fidelity { get; set; } = new ImpostazioniFidelity();
        public List<Operatore> Operatori { get; set; } = new List<Operatore>();
        public List<Servizio> Servizi { get; set; } = new List<Servizio>();
        public List<Cliente> Clienti { get; set; } = new List<Cliente>();
        public List<Buono> Buoni { get; set; } = new List<Buono>();
        public List<NotificaCliente> Notifiche { get; set; } = new List<NotificaCliente>();
        public List<Categoria> Categorie { get; set; } = new List<Categoria>();
        public List<Prodotto> Prodotti { get; set; } = new List<Prodotto>();
        public JArray Fornitori { get; set; } = new JArray();
        public Social Social { get; set; } = new Social();
        public Posizione Posizione { get; set; } = new Posizione();

        // State that only the server builds
        public List<Prenotazione> Prenotazioni { get; set; } = new List<Prenotazione>();
        public List<RichiestaAttesa> ListaAttesa { get; set; } = new List<RichiestaAttesa>();
        public List<Blocco> Blocchi { get; set; } = new List<Blocco>();
        public Dictionary<string, string> Carrelli { get; set; } = new Dictionary<string, string>();
        public List<Ordine> Ordini { get; set; } = new List<Ordine>();
        public List<Recensione> Recensioni { get; set; } = new List<Recensione>();
        public Dictionary<string, byte[]> Foto { get; set; } = new Dictionary<string, byte[]>();
        public DateTime UltimoAggiornamento { get; set; }
        public int VersioneMagazzino { get; set; } = 1;

        public void Prepara(DateTime oggi)
        {
            DateTime adesso = DateTime.Now;
            UltimoAggiornamento = adesso.AddTicks(-(adesso.Ticks % TimeSpan.TicksPerSecond));
            Fidelity.DataBuster = oggi.AddDays(Fidelity.DataBusterTraGiorni + 1).AddSeconds(-1);
            foreach (Operatore op in Operatori)
            {
                foreach (Periodo p in op.Ferie)
                {
                    p.Inizio = oggi.AddDays(p.DaGiorno);
                    p.Fine = oggi.AddDays(p.AGiorno);
                }
            }
            foreach (Cliente c in Clienti)
            {
                c.DataFidelity = oggi.AddDays(c.ScadenzaPuntiTraGiorni);
                c.Registrato = oggi.AddDays(-30);
            }
            foreach (Buono b in Buoni)
            {
                b.DataBuono = oggi.AddDays(b.DataBuonoTraGiorni);
                b.DataScadenza = oggi.AddDays(b.ScadenzaTraGiorni);
            }
            foreach (Ordine o in Ordini)
            {
                o.Data = adesso.AddTicks(-(adesso.Ticks % TimeSpan.TicksPerSecond)).AddMinutes(-o.MinutiFa);
            }
            foreach (NotificaCliente no in Notifiche)
            {
                no.Data = oggi.AddDays(-no.GiorniFa) + TimeSpan.ParseExact(no.Ora, "hh\\:mm", CultureInfo.InvariantCulture);
            }
        }

        public Operatore OperatoreDi(string nome)
        {
            return Operatori.FirstOrDefault(x => x.Nome == nome);
        }

        public Servizio ServizioIn(int posizione)
        {
            return Servizi.FirstOrDefault(x => x.Posizione == posizione && x.Nome != "");
        }

        public Cliente ClienteDi(string username)
        {
            return Clienti.FirstOrDefault(x => x.Username == username);
        }

        public bool Festivo(DateTime giorno)
        {
            return Festivi.Contains(giorno.ToString("dd/MM", CultureInfo.InvariantCulture)) || Festivi.Contains(giorno.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The free time of an operator on a day: the working hours minus bookings and the slots
        /// held by other customers. Past time is not cut here.
        /// </summary>
        public List<Fascia> Liberi(Operatore op, DateTime giorno, string username, DateTime adesso)
        {
            List<Fascia> liberi = new List<Fascia>();
            if (Festivo(giorno) || op.FerieIl(giorno) != null)
            {
                return liberi;
            }
            List<Fascia> occupati = Prenotazioni.Where(x => x.Operatore == op.Nome && x.Inizio.Date == giorno.Date)
                .Select(x => new Fascia(x.Inizio, x.Inizio.AddMinutes(x.Durata)))
                .Concat(Blocchi.Where(x => x.Operatore == op.Nome && x.Scadenza > adesso && x.Username != username)
                .Select(x => new Fascia(x.Inizio, x.Inizio.AddMinutes(x.Durata))))
                .OrderBy(x => x.Da).ToList();
            foreach (Fascia f in op.FasceDel(giorno))
            {
                DateTime da = f.Da;
                foreach (Fascia o in occupati)
                {
                    if (o.A <= da || o.Da >= f.A)
                    {
                        continue;
                    }
                    if (o.Da > da)
                    {
                        liberi.Add(new Fascia(da, o.Da));
                    }
                    if (o.A > da)
                    {
                        da = o.A;
                    }
                }
                if (da < f.A)
                {
                    liberi.Add(new Fascia(da, f.A));
                }
            }
            return liberi;
        }

        /// <summary>
        /// Service price minus the shop discount, as the app computes it ("20 %" or "2.50 €";
        /// the last two characters are dropped).
        /// </summary>
        public double PrezzoScontato(Servizio s)
        {
            double prezzo = s.Prezzo;
            try
            {
                if (Sconto.Length > 2)
                {
                    string valore = Sconto.Substring(0, Sconto.Length - 2);
                    if (Sconto.Contains("%"))
                    {
                        prezzo = prezzo - prezzo * Convert.ToInt16(valore.Replace("%", "").Trim()) / 100.0;
                    }
                    else
                    {
                        prezzo = prezzo - double.Parse(valore.Replace(",", ".").Trim(), CultureInfo.InvariantCulture);
                    }
                }
            }
            catch (Exception)
            {
            }
            return prezzo;
        }
    }

    public class ImpostazioniFidelity
    {
        public bool Abilitata { get; set; }
        public int SogliaBase { get; set; } = 100;
        public int ScontoBase { get; set; }
        /// <summary>
        /// Points per currency unit, by weekday (0 = Sunday).
        /// </summary>
        public double[] ValGiorno { get; set; } = new double[7];
        public bool[] X2Giorno { get; set; } = new bool[7];
        public int DataBusterTraGiorni { get; set; }
        public int GiorniValidita { get; set; } = 180;
        public DateTime DataBuster { get; set; }
    }

    public class Fascia
    {
        public DateTime Da { get; set; }
        public DateTime A { get; set; }

        public Fascia(DateTime da, DateTime a)
        {
            Da = da;
            A = a;
        }
    }

    public class Periodo
    {
        public int DaGiorno { get; set; }
        public int AGiorno { get; set; }
        public DateTime Inizio { get; set; }
        public DateTime Fine { get; set; }
    }

    public class Operatore
    {
        static readonly string[] Giorni = { "domenica", "lunedi", "martedi", "mercoledi", "giovedi", "venerdi", "sabato" };

        public string Nome { get; set; } = "";
        /// <summary>
        /// Weekly hours: weekday name (lunedi..domenica) to bands "09:00-12:30".
        /// </summary>
        public Dictionary<string, List<string>> Orari { get; set; } = new Dictionary<string, List<string>>();
        /// <summary>
        /// Minutes per service position; a service missing here is not performed.
        /// </summary>
        public Dictionary<int, int> Durate { get; set; } = new Dictionary<int, int>();
        public List<Periodo> Ferie { get; set; } = new List<Periodo>();
        /// <summary>
        /// Single-service days: weekday name to the service's start in minutes after midnight (OrariGet Su).
        /// </summary>
        public Dictionary<string, int> ServizioUnico { get; set; } = new Dictionary<string, int>();

        public int ServizioUnicoDel(DateTime giorno)
        {
            int minuti;
            return ServizioUnico.TryGetValue(Giorni[(int)giorno.DayOfWeek], out minuti) ? minuti : 0;
        }

        public int DurataDi(int posizione)
        {
            int minuti;
            return Durate.TryGetValue(posizione, out minuti) ? minuti : 0;
        }

        public List<Fascia> FasceDel(DateTime giorno)
        {
            List<Fascia> fasce = new List<Fascia>();
            List<string> orari;
            if (Orari.TryGetValue(Giorni[(int)giorno.DayOfWeek], out orari))
            {
                foreach (string o in orari)
                {
                    string[] p = o.Split('-');
                    fasce.Add(new Fascia(giorno.Date + TimeSpan.Parse(p[0].Trim(), CultureInfo.InvariantCulture), giorno.Date + TimeSpan.Parse(p[1].Trim(), CultureInfo.InvariantCulture)));
                }
            }
            return fasce.OrderBy(x => x.Da).ToList();
        }

        public Periodo FerieIl(DateTime giorno)
        {
            return Ferie.FirstOrDefault(x => x.Inizio.Date <= giorno.Date && giorno.Date <= x.Fine.Date);
        }
    }

    public class Servizio
    {
        public int Posizione { get; set; }
        public string Nome { get; set; } = "";
        public string Descrizione { get; set; } = "";
        public double Prezzo { get; set; }
        public bool PrezzoEsposto { get; set; } = true;
    }

    public class Cliente
    {
        public string Username { get; set; } = "";
        public string Password { get; set; } = "";
        public string Nome { get; set; } = "";
        public string Cognome { get; set; } = "";
        public string Cellulare { get; set; } = "";
        public string Mail { get; set; } = "";
        public DateTime? DataNascita { get; set; }
        /// <summary>
        /// ATTIVO, or the word InitGet answers instead of OK (ATTESA ATTIVAZIONE, SOSPESO).
        /// </summary>
        public string Stato { get; set; } = "ATTIVO";
        /// <summary>
        /// The customer's own friend code (0 = none yet).
        /// </summary>
        public int CodiceAmico { get; set; }
        /// <summary>
        /// The friend code given at registration.
        /// </summary>
        public string PresentatoDa { get; set; } = "";
        public bool FidelityAttivata { get; set; }
        public int PuntiBase { get; set; }
        public int ScadenzaPuntiTraGiorni { get; set; } = 180;
        public DateTime DataFidelity { get; set; }
        public DateTime DataPremio { get; set; }
        public string StripeClienteId { get; set; } = "";
        public string PaymentMethodId { get; set; } = "";
        public string Carta { get; set; } = "";
        public string EmailRicevute { get; set; } = "";
        public string Gruppi { get; set; } = "";
        public DateTime Registrato { get; set; }

        public Cliente Copia()
        {
            return (Cliente)MemberwiseClone();
        }
    }

    public class Prenotazione
    {
        public string Username { get; set; } = "";
        public DateTime Inizio { get; set; }
        public string Operatore { get; set; } = "";
        public int Servizio { get; set; }
        public int Durata { get; set; }
        /// <summary>
        /// Nt: plain text, a JSON chat array, or the CmpExpiredTime JSON.
        /// </summary>
        public string Nota { get; set; } = "";
        public int Sl { get; set; }
        public string Pm { get; set; }
        public string TipoRichiestaStripe { get; set; } = "";
        public double? Pgt { get; set; }
        public double? Pge { get; set; }
        public double? Pgs { get; set; }
        public string Pgi { get; set; }
        public string Pgm { get; set; }
        public string Ptr { get; set; }
        public int? Prm { get; set; }
        public int Punti { get; set; }
        public bool PuntiDoppi { get; set; }
        public bool Accreditata { get; set; }
        public DateTime Creata { get; set; }

        public string Or
        {
            get { return Inizio.ToString("ddMMyyHHmm", CultureInfo.InvariantCulture); }
        }

        public Prenotazione Copia()
        {
            return (Prenotazione)MemberwiseClone();
        }
    }

    public class RichiestaAttesa
    {
        public string Username { get; set; } = "";
        public DateTime Giorno { get; set; }
        /// <summary>
        /// 0 any time, 1 morning, 2 afternoon.
        /// </summary>
        public int Periodo { get; set; }
        public int Servizio { get; set; }
        public string Operatore { get; set; } = "";
        public string Nominativo { get; set; } = "";

        public RichiestaAttesa Copia()
        {
            return (RichiestaAttesa)MemberwiseClone();
        }
    }

    /// <summary>
    /// A slot held during a card payment (BloccaPrenotazione).
    /// </summary>
    public class Blocco
    {
        public string Username { get; set; } = "";
        public string Operatore { get; set; } = "";
        public DateTime Inizio { get; set; }
        public int Durata { get; set; }
        public DateTime Scadenza { get; set; }
    }

    public class Buono
    {
        public string CodiceBuono { get; set; } = "";
        public string Username { get; set; } = "";
        public string Descrizione { get; set; } = "";
        public string Messaggio { get; set; } = "";
        public int Valore { get; set; }
        public bool Attivato { get; set; }
        public JArray ElencoServizi { get; set; }
        public int DataBuonoTraGiorni { get; set; }
        public int ScadenzaTraGiorni { get; set; } = 30;
        public DateTime DataBuono { get; set; }
        public DateTime DataScadenza { get; set; }

        public Buono Copia()
        {
            return (Buono)MemberwiseClone();
        }
    }

    public class NotificaCliente
    {
        public string Username { get; set; } = "";
        public DateTime Data { get; set; }
        public string Notifica { get; set; } = "";
        public int Tipo { get; set; }
        public int Gruppo { get; set; }
        public int CodiceNotifica { get; set; }
        public string Extra1 { get; set; } = "";
        public string Extra2 { get; set; } = "";
        public string Extra3 { get; set; } = "";
        public string Extra4 { get; set; } = "";
        public string Extra5 { get; set; } = "";
        public int GiorniFa { get; set; }
        public string Ora { get; set; } = "09:00";

        public NotificaCliente Copia()
        {
            return (NotificaCliente)MemberwiseClone();
        }
    }

    /// <summary>
    /// Sent as it is: the names are those of the app's CmpCategoria.
    /// </summary>
    public class Categoria
    {
        public int Id { get; set; }
        public string Nome { get; set; } = "";
        public int SottoCategoria { get; set; }
        public int Index { get; set; }
        public string UrlFoto { get; set; } = "";
    }

    /// <summary>
    /// Sent as it is: the names are those of the app's CmpProdotto.
    /// </summary>
    public class Prodotto
    {
        public int Id { get; set; }
        public string Codice { get; set; } = "";
        public string Barcode { get; set; } = "";
        public string Nome { get; set; } = "";
        public string Descrizione { get; set; } = "";
        public string Informazioni { get; set; } = "";
        public string Contenuto { get; set; } = "";
        public string Nota { get; set; } = "";
        public string Correlati { get; set; } = "";
        public int QtMagazzino { get; set; }
        public double Prezzo { get; set; }
        public int MinimoGiacenza { get; set; }
        public int Categoria { get; set; }
        public string[] IdFoto { get; set; } = new[] { "", "", "", "" };
        public bool Preferito { get; set; }
        public int Reparto { get; set; }
        public int Fornitore { get; set; }
        public int Genere { get; set; }
        public int Index1 { get; set; }
        public int Index2 { get; set; }
        public bool Preordine { get; set; }
        public bool Offerta { get; set; }
    }

    /// <summary>
    /// Sent as it is: the names are those of the app's CmpDettagliOrdini.
    /// </summary>
    public class Ordine
    {
        public int Id { get; set; }
        public DateTime Data { get; set; }
        public string Username { get; set; } = "";
        public bool Evaso { get; set; }
        public bool Pagato { get; set; }
        public string ElencoOrdiniJsn { get; set; } = "";
        public double Totale { get; set; }
        /// <summary>
        /// Seed only: the order was placed this many minutes before the start.
        /// </summary>
        public int MinutiFa { get; set; }
        public bool ShouldSerializeMinutiFa() => false;

        public Ordine Copia()
        {
            return (Ordine)MemberwiseClone();
        }
    }

    public class Recensione
    {
        public string Username { get; set; } = "";
        public int Stelline { get; set; }
        public string Testo { get; set; } = "";
        public string NomeBuono { get; set; } = "";
        public string Privata { get; set; } = "";
        public DateTime Data { get; set; }

        public Recensione Copia()
        {
            return (Recensione)MemberwiseClone();
        }
    }

    /// <summary>
    /// Sent as it is: the names are those of the app's CmpSocial.
    /// </summary>
    public class Social
    {
        public string Nome { get; set; } = "";
        public string Indirizzo { get; set; } = "";
        public string Contatto { get; set; } = "";
        public string Descrizione { get; set; } = "";
        public string Facebook { get; set; } = "";
        public string Twitter { get; set; } = "";
        public string Instagram { get; set; } = "";
        public string FacebookId { get; set; } = "";
        public string TwitterId { get; set; } = "";
        public string InstagramId { get; set; } = "";
        public string WWW { get; set; } = "";
        public int FotoSocialCount { get; set; }
    }

    /// <summary>
    /// Sent as it is: the names are those of the app's CmpPosizione.
    /// </summary>
    public class Posizione
    {
        public string Latitudine { get; set; } = "";
        public string Longitudine { get; set; } = "";
        public string Indirizzo { get; set; } = "";
    }

    /// <summary>
    /// The fidelity card of a customer, with the names of the app's CmpImpFidelity.
    /// </summary>
    public class Fidelity
    {
        public bool Abilitata { get; set; }
        public bool Attivata { get; set; }
        public int FidelitySogliaBase { get; set; }
        public int FidelityPuntiBase { get; set; }
        public int FidelityPuntiFuturi { get; set; }
        public int FidelityScontoBase { get; set; }
        public double[] FidelityValGiorno { get; set; }
        public bool[] FidelityX2Giorno { get; set; }
        public DateTime DataBuster { get; set; }
        public DateTime DataPremio { get; set; }
        public DateTime DataFidelity { get; set; }
    }
}
