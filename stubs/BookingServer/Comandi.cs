// Stand-in for the shop's booking server: the commands the app's DataReader sends, each answered from the state in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BookingServer
{
    public partial class ServerPrenotazioni
    {
        /// <summary>
        /// One decoded request: "{Key}/{User}/{Pwd}/{Cmd}/{args...}".
        /// </summary>
        class Chiamata
        {
            public string Key, Username, Password, Comando;
            public string[] Arg;
            public string[] Grezzi;
            public Negozio Negozio;
            public Cliente Cliente;
            public bool Demo;
            public string Carico;
            public byte[] Immagine;

            public string A(int i)
            {
                return i < Arg.Length ? Arg[i] : "";
            }

            /// <summary>
            /// The k-th field from the end (1 = the last one, empty after a trailing '/').
            /// </summary>
            public string Fine(int k)
            {
                return Arg.Length - k >= 0 ? Arg[Arg.Length - k] : "";
            }

            /// <summary>
            /// Free text that may hold '/': the fields from 'da' up to the last 'dietro' ones, joined again.
            /// </summary>
            public string Mezzo(int da, int dietro)
            {
                int fine = Arg.Length - dietro;
                return fine > da ? string.Join("/", Grezzi, da, fine - da).Trim() : A(da);
            }
        }

        const string NonTrovato = "Account non trovato: verifica username e password.";
        const string SoloDemo = "Con l'account Demo non è possibile farlo: crea il tuo account.";

        string Esegui(string testo, string carico, byte[] immagine)
        {
            string[] parti = testo.Split('/');
            if (parti.Length < 4)
            {
                return "";
            }
            Chiamata c = new Chiamata();
            c.Key = parti[0].Trim();
            c.Username = parti[1].Trim();
            c.Password = parti[2].Trim();
            c.Comando = parti[3].Trim();
            chiamate[c.Comando] = chiamate.TryGetValue(c.Comando, out int volte) ? volte + 1 : 1;
            c.Grezzi = parti.Skip(4).ToArray();
            c.Arg = c.Grezzi.Select(x => x.Trim()).ToArray();
            c.Carico = carico;
            c.Immagine = immagine;
            c.Demo = c.Key == DemoKeyIt || c.Key == DemoKeyEn;
            c.Negozio = NegozioDi(c.Key);
            if (c.Negozio != null && !c.Demo)
            {
                c.Cliente = c.Negozio.Clienti.FirstOrDefault(x => x.Username == c.Username && x.Password == c.Password);
            }
            if (Registro && c.Comando != "LastUpdateGet")
            {
                Console.WriteLine("[server] " + c.Key + " " + c.Username + " " + c.Comando + " " + string.Join("/", c.Arg));
            }

            // Commands that need no shop of the caller
            switch (c.Comando)
            {
                case "StatiGet": return Json(dati.Negozi.Select(x => x.Stato).Distinct().OrderBy(x => x).ToList());
                case "RegioniGet": return Json(dati.Negozi.Where(x => x.Stato == c.A(0)).Select(x => x.Regione).Distinct().OrderBy(x => x).ToList());
                case "ProvinceGet": return Json(dati.Negozi.Where(x => x.Regione == c.A(0)).Select(x => x.Provincia).Distinct().OrderBy(x => x).ToList());
                case "LicenzeMobileGet": return LicenzeMobileGet(c);
                case "CodiceAttivitaGet": return CodiceAttivitaGet(c);
                case "RecoveryPasswordGet": return RecoveryPasswordGet(c);
                case "InitGet": return InitGet(c);
                case "ClienteAdd": return ClienteAdd(c);
            }
            if (c.Negozio == null)
            {
                return "Negozio non trovato.";
            }
            Negozio n = c.Negozio;
            switch (c.Comando)
            {
                case "ParrucchieriGetMobile": return ParrucchieriGetMobile(n);
                case "ServiziMobileGet": return ServiziMobileGet(c);
                case "LastUpdateGet": return n.UltimoAggiornamento.ToString("ddMMyyHHmmss", CultureInfo.InvariantCulture);
                case "OrariGet": return OrariGet(c);
                case "PrenotazioneAdd": return PrenotazioneAdd(c);
                case "BloccaPrenotazione": return BloccaPrenotazione(c);
                case "PrenotazioniMobileGet": return PrenotazioniMobileGet(c);
                case "PrenotazioneDelete": return PrenotazioneDelete(c);
                case "PrenotazioneNotaSet3": return PrenotazioneNotaSet3(c);
                case "PrenotaSospesoAdd": return PrenotaSospesoAdd(c);
                case "PrenotazioniSospeseMobileGet": return PrenotazioniSospeseMobileGet(c);
                case "PrenotazioneSospesaDelete": return PrenotazioneSospesaDelete(c);
                case "ClienteGet": return ClienteGet(c);
                case "ClienteUpdate": return ClienteUpdate(c);
                case "ClienteDelete": return ClienteDelete(c);
                case "DataNscGet": return DataNscGet(c);
                case "AccountImgSet": return AccountImgSet(c);
                case "BuoniScontoGet": return BuoniScontoGet(c);
                case "BuonoScontoAttiva": return BuonoScontoAttiva(c);
                case "NotificheGet": return NotificheGet(c);
                case "CreaCodiceAmico": return CreaCodiceAmico(c);
                case "PresentaAmiciCondizioniGet": return n.PresentaAmiciCondizioni;
                case "AmiciGet": return AmiciGet(c);
                case "LastUpdateMagazzinoGet": return n.VersioneMagazzino.ToString(CultureInfo.InvariantCulture);
                case "ProdottiShopGet": return Json(n.Prodotti);
                case "CategorieGet": return Json(n.Categorie);
                case "FornitoriGet": return Json(n.Fornitori);
                case "CarrelloGet": return CarrelloGet(c);
                case "CarrelloSet": return CarrelloSet(c);
                case "ConfermaCarrello": return ConfermaCarrello(c);
                case "OrdiniGet": return OrdiniGet(c);
                case "OrdineDelete": return OrdineDelete(c);
                case "EmailSet": return ImpostaCliente(c, x => x.EmailRicevute = c.A(0));
                case "StripeAccountSet": return ImpostaCliente(c, x => x.StripeClienteId = c.A(0));
                case "StripeCartaSet": return ImpostaCliente(c, x => { x.StripeClienteId = c.A(0); x.Carta = c.A(1); x.PaymentMethodId = c.A(2); });
                case "PagamentoSaldoCompleto": return PagamentoSaldoCompleto(c);
                case "SaldaPagamento": return SaldaPagamento(c);
                case "SocialGet": return Json(n.Social);
                case "PosizioneGet": return Json(n.Posizione);
                case "ConfermaRecensione2": return ConfermaRecensione2(c);
            }
            Console.Error.WriteLine("[server] comando non gestito: " + c.Comando);
            return "";
        }

        /// <summary>
        /// Refusal text when the caller cannot change data, or null when c.Cliente may.
        /// </summary>
        static string Verifica(Chiamata c)
        {
            if (c.Demo)
            {
                return SoloDemo;
            }
            if (c.Cliente == null)
            {
                return NonTrovato;
            }
            if (c.Cliente.Stato != "ATTIVO")
            {
                return "Il tuo account non è attivo: appena possibile il salone lo attiverà.";
            }
            return null;
        }

        #region Account and shop

        string InitGet(Chiamata c)
        {
            if (c.Key == "" || c.Username == "" || c.Password == "")
            {
                return "ERR01";
            }
            if (c.Negozio == null || (!c.Demo && c.Cliente == null))
            {
                return "ACCOUNT NON TROVATO";
            }
            // InitTestGet (no version) only checks the credentials: a customer waiting for
            // activation may add the account and then sees the state at the sign-in
            if (c.Cliente != null && c.Cliente.Stato != "ATTIVO" && c.A(0) != "")
            {
                return c.Cliente.Stato;
            }
            Negozio n = c.Negozio;
            Cliente cl = c.Cliente;
            string[] f = Enumerable.Repeat("", 39).ToArray();
            f[0] = "OK";
            f[1] = n.Telefono;
            f[2] = n.MessaggioApertura == null ? "" : n.MessaggioApertura.Type == JTokenType.String ? (string)n.MessaggioApertura : n.MessaggioApertura.ToString(Formatting.None);
            f[4] = n.VersioneApp.ToString(CultureInfo.InvariantCulture);
            f[6] = n.TipoLicenza.ToString(CultureInfo.InvariantCulture);
            f[7] = n.Prefisso;
            f[8] = n.Prodotti.Count(x => x.Offerta).ToString(CultureInfo.InvariantCulture);
            f[10] = n.StripeChiavePrivata;
            f[11] = n.StripeChiavePubblica;
            f[12] = n.StripeAccountId;
            f[13] = cl == null ? "" : cl.StripeClienteId;
            for (int i = 0; i < 7; i++)
            {
                f[14 + i] = n.MetodoPag[i].ToString(CultureInfo.InvariantCulture);
            }
            f[21] = n.Fee;
            f[22] = n.Sconto;
            f[23] = n.Valuta.ToString(CultureInfo.InvariantCulture);
            f[24] = n.AccontoRichiesto.ToString(CultureInfo.InvariantCulture);
            f[25] = cl == null ? "" : cl.PaymentMethodId;
            f[26] = n.PagamentiInApp ? "1" : "0";
            f[27] = "0";
            f[30] = cl == null ? "" : cl.EmailRicevute;
            f[31] = JsonFidelity(FidelityDi(n, cl));
            f[32] = n.AvvisoAccesso;
            f[33] = n.PresentaAmiciAbilitata ? "1" : "0";
            f[34] = (cl == null ? 0 : cl.CodiceAmico).ToString(CultureInfo.InvariantCulture);
            f[35] = n.PremioPresentaAmici.ToString(CultureInfo.InvariantCulture);
            f[37] = LicenzeAssociate(n, cl);
            f[38] = "http://127.0.0.1:" + Porta + "/foto";
            return string.Join(";", f.Select(x => (x ?? "").Replace(";", ",")));
        }

        /// <summary>
        /// The sibling shops where the same username and password also exist, the current shop
        /// first; "" when the customer belongs to this shop only.
        /// </summary>
        string LicenzeAssociate(Negozio n, Cliente cl)
        {
            if (cl == null)
            {
                return "";
            }
            List<Negozio> gruppo = new List<Negozio> { n };
            foreach (string key in n.Associate)
            {
                Negozio a = dati.Negozi.FirstOrDefault(x => x.Key == key);
                if (a != null && a.Clienti.Any(x => x.Username == cl.Username && x.Password == cl.Password))
                {
                    gruppo.Add(a);
                }
            }
            if (gruppo.Count < 2)
            {
                return "";
            }
            return Json(gruppo.Select(x => new { Key = x.Key, NomeLicenza = x.Nome, Indirizzo = x.Indirizzo }));
        }

        string LicenzeMobileGet(Chiamata c)
        {
            int tipo = Intero(c.A(0));
            double? lat = Numero(c.A(1));
            double? lon = Numero(c.A(2));
            string provincia = c.Mezzo(3, 1);
            IEnumerable<Negozio> negozi = dati.Negozi.Where(x => x.Tipo == tipo && string.Equals(x.Provincia, provincia, StringComparison.OrdinalIgnoreCase));
            if (lat != null && lon != null)
            {
                negozi = negozi.OrderBy(x => Math.Pow((Numero(x.Latitudine) ?? 0) - lat.Value, 2) + Math.Pow((Numero(x.Longitudine) ?? 0) - lon.Value, 2));
            }
            else
            {
                negozi = negozi.OrderBy(x => x.Nome);
            }
            return Json(negozi.Select(x => new { Nome = x.Nome, Key = x.Key, Telefono = x.Telefono, Indirizzo = x.Indirizzo }));
        }

        string CodiceAttivitaGet(Chiamata c)
        {
            Negozio n = dati.Negozi.FirstOrDefault(x => string.Equals(x.CodiceAttivita, c.A(0), StringComparison.OrdinalIgnoreCase));
            return Json(new { Key = n == null ? "" : n.Key, Nome = n == null ? "" : n.Nome });
        }

        string RecoveryPasswordGet(Chiamata c)
        {
            Negozio n = dati.Negozi.FirstOrDefault(x => x.Key == c.A(0));
            string mail = c.Fine(2);
            if (n == null)
            {
                return "Negozio non trovato.";
            }
            if (mail == "" || !n.Clienti.Any(x => string.Equals(x.Mail, mail, StringComparison.OrdinalIgnoreCase)))
            {
                return "La mail " + mail + " non risulta registrata presso " + n.Nome + ".";
            }
            return "OK";
        }

        string ClienteAdd(Chiamata c)
        {
            Negozio n = dati.Negozi.FirstOrDefault(x => x.Key == c.Key);
            if (n == null)
            {
                return "Negozio non trovato.";
            }
            if (c.Username == "" || c.Username.EndsWith(".") || !c.Username.All(x => char.IsAsciiLetterOrDigit(x) || x == '.'))
            {
                return "La username può contenere solo lettere, numeri e punti e non può finire con un punto.";
            }
            if (c.Password.Length < 6)
            {
                return "La password deve avere almeno 6 caratteri.";
            }
            if (n.ClienteDi(c.Username) != null)
            {
                return "La username " + c.Username + " è già usata: scegline un'altra.";
            }
            string codiceAmico = c.Fine(2);
            if (codiceAmico != "" && !n.Clienti.Any(x => x.CodiceAmico != 0 && x.CodiceAmico.ToString(CultureInfo.InvariantCulture) == codiceAmico))
            {
                return "Il codice amico " + codiceAmico + " non è valido.";
            }
            Cliente nuovo = new Cliente();
            nuovo.Username = c.Username;
            nuovo.Password = c.Password;
            nuovo.Nome = c.A(0);
            nuovo.Cognome = c.A(1);
            nuovo.Cellulare = c.A(2);
            nuovo.Mail = c.Mezzo(3, 5);
            nuovo.DataNascita = DataNascita(c.Fine(3));
            nuovo.PresentatoDa = codiceAmico;
            nuovo.Stato = "ATTESA ATTIVAZIONE";
            nuovo.Registrato = DateTime.Now;
            nuovo.DataFidelity = DateTime.Today.AddDays(n.Fidelity.GiorniValidita);
            n.Clienti.Add(nuovo);
            Aggiorna(n);
            return "OK";
        }

        /// <summary>
        /// ddMMyyyy; 01/01/1900 means "not given".
        /// </summary>
        static DateTime? DataNascita(string testo)
        {
            DateTime? d = Data(testo, "ddMMyyyy");
            return d != null && d.Value.Year > 1900 ? d : null;
        }

        string ClienteGet(Chiamata c)
        {
            Negozio n = c.Negozio;
            Cliente cl = n.Clienti.FirstOrDefault(x => x.Username == c.A(0) && x.Password == c.A(1));
            // the app tells a customer with no answer that the account has not been approved yet
            if (cl == null || cl.Stato != "ATTIVO")
            {
                return "";
            }
            Prenotazione ultima = n.Prenotazioni.Where(x => x.Username == cl.Username).OrderBy(x => x.Inizio).LastOrDefault();
            return Json(new
            {
                Id = 0,
                Nome = cl.Nome,
                Cognome = cl.Cognome,
                Cellulare = cl.Cellulare,
                Mail = cl.Mail,
                Username = cl.Username,
                Password = cl.Password,
                UltimaPrenotazione = ultima == null ? DateTime.MinValue : ultima.Inizio,
                Note = "",
                IndirizzoCalcolato = "",
                Key = n.Key,
                Negozio = n.Nome,
                FotoPath = "",
                Selezionato = false,
                DataNascita = cl.DataNascita ?? new DateTime(1900, 1, 1),
                CodiceAmico = cl.PresentatoDa
            });
        }

        string ClienteUpdate(Chiamata c)
        {
            Negozio n = c.Negozio;
            Cliente cl = c.Cliente;
            if (cl == null)
            {
                return NonTrovato;
            }
            string username = c.Fine(4);
            string password = c.Fine(3);
            if (username != cl.Username && (username == "" || n.ClienteDi(username) != null))
            {
                return "La username " + username + " è già usata: scegline un'altra.";
            }
            if (password.Length < 6)
            {
                return "La password deve avere almeno 6 caratteri.";
            }
            if (username != cl.Username)
            {
                foreach (Prenotazione p in n.Prenotazioni.Where(x => x.Username == cl.Username))
                {
                    p.Username = username;
                }
            }
            cl.Nome = c.A(1);
            cl.Cognome = c.A(2);
            cl.Cellulare = c.A(3);
            cl.Mail = c.Mezzo(4, 5);
            cl.Username = username;
            cl.Password = password;
            cl.DataNascita = DataNascita(c.Fine(2));
            Aggiorna(n);
            return "OK";
        }

        string ClienteDelete(Chiamata c)
        {
            Negozio n = c.Negozio;
            if (c.Demo || c.Cliente == null || c.Cliente.Username != c.A(0))
            {
                return NonTrovato;
            }
            string u = c.Cliente.Username;
            n.Clienti.Remove(c.Cliente);
            n.Prenotazioni.RemoveAll(x => x.Username == u && x.Inizio >= DateTime.Now);
            n.ListaAttesa.RemoveAll(x => x.Username == u);
            n.Blocchi.RemoveAll(x => x.Username == u);
            n.Carrelli.Remove(u);
            Aggiorna(n);
            return "OK";
        }

        string DataNscGet(Chiamata c)
        {
            if (c.Demo)
            {
                return "OK";
            }
            Cliente cl = c.Negozio.ClienteDi(c.A(0));
            return cl != null && cl.DataNascita != null ? "OK" : "NO";
        }

        string AccountImgSet(Chiamata c)
        {
            // the photo is offered right after ClienteAdd, while the account still waits for activation
            if (c.Demo)
            {
                return SoloDemo;
            }
            if (c.Cliente == null)
            {
                return NonTrovato;
            }
            c.Negozio.Foto[c.A(0) + "_" + Intero(c.A(1))] = c.Immagine ?? new byte[0];
            Aggiorna(c.Negozio);
            return "OK";
        }

        string ImpostaCliente(Chiamata c, Action<Cliente> cambia)
        {
            string e = Verifica(c);
            if (e != null)
            {
                return e;
            }
            cambia(c.Cliente);
            Aggiorna(c.Negozio);
            return "OK";
        }

        #endregion

        #region Operators, services, slots and bookings

        string ParrucchieriGetMobile(Negozio n)
        {
            return Json(n.Operatori.Select(op => new
            {
                Nome = op.Nome,
                Servizi = new string(Enumerable.Range(0, 50).Select(i => op.DurataDi(i) > 0 && n.ServizioIn(i) != null ? '1' : '0').ToArray()),
                MinutiTaglioArr = Enumerable.Range(0, 50).Select(i => n.ServizioIn(i) != null ? op.DurataDi(i) : 0).ToArray(),
                FotoPath = ""
            }));
        }

        string ServiziMobileGet(Chiamata c)
        {
            Negozio n = c.Negozio;
            string u = c.Cliente == null ? "" : c.Cliente.Username;
            List<Servizio> usati = n.Servizi.Where(x => x.Nome != "").OrderBy(x => x.Posizione).ToList();
            return Json(new
            {
                Nome = Enumerable.Range(0, 50).Select(i => n.ServizioIn(i) == null ? "" : n.ServizioIn(i).Nome).ToArray(),
                Descrizione = Enumerable.Range(0, 50).Select(i => n.ServizioIn(i) == null ? "" : n.ServizioIn(i).Descrizione).ToArray(),
                Pos = Enumerable.Range(0, 50).Select(i => n.ServizioIn(i) == null ? 0 : usati.IndexOf(n.ServizioIn(i)) + 1).ToArray(),
                Prezzo = Enumerable.Range(0, 50).Select(i => n.ServizioIn(i) == null ? 0 : n.ServizioIn(i).Prezzo).ToArray(),
                StellineMsg = n.StellineMsg,
                NumeroBuoni = n.Buoni.Count(x => x.Username == u && x.Attivato && x.DataScadenza >= DateTime.Today),
                NotificheCount = n.Notifiche.Count(x => x.Username == u),
                Gruppi = c.Cliente == null ? "" : c.Cliente.Gruppi,
                ServiziPrezzoEsposto = new string(Enumerable.Range(0, 50).Select(i => n.ServizioIn(i) != null && n.ServizioIn(i).PrezzoEsposto ? '1' : '0').ToArray())
            });
        }

        /// <summary>
        /// One column per (day, operator) for the visible days, grouped by day. Pr lists the free
        /// start times (every PassoMinuti from the start of each free band, past ones left out),
        /// Sl the free minutes from there to the next booking or closing time.
        /// </summary>
        string OrariGet(Chiamata c)
        {
            Negozio n = c.Negozio;
            DateTime adesso = DateTime.Now;
            List<object> colonne = new List<object>();
            for (int g = 0; g < n.GiorniVisibili; g++)
            {
                DateTime giorno = DateTime.Today.AddDays(g);
                if (n.Festivo(giorno))
                {
                    continue;
                }
                foreach (Operatore op in n.Operatori)
                {
                    List<Fascia> fasce = op.FasceDel(giorno);
                    if (fasce.Count == 0 || fasce.Max(x => x.A) <= adesso)
                    {
                        continue;
                    }
                    Periodo ferie = op.FerieIl(giorno);
                    List<object> liberi = new List<object>();
                    foreach (Fascia f in n.Liberi(op, giorno, c.Username, adesso))
                    {
                        for (DateTime t = f.Da; t < f.A; t = t.AddMinutes(n.PassoMinuti))
                        {
                            if (t >= adesso)
                            {
                                liberi.Add(new { Or = t.ToString("ddMMyyHHmm", CultureInfo.InvariantCulture), Pa = op.Nome, Sl = (int)(f.A - t).TotalMinutes });
                            }
                        }
                    }
                    colonne.Add(new
                    {
                        Gi = giorno.ToString("ddMMyy", CultureInfo.InvariantCulture),
                        Pa = op.Nome,
                        Fe = false,
                        Dt = ferie == null ? "" : ferie.Fine.ToString("ddMMyy", CultureInfo.InvariantCulture) + "2359",
                        Pr = liberi,
                        Su = op.ServizioUnicoDel(giorno)
                    });
                }
            }
            return Json(colonne);
        }

        string PrenotazioneAdd(Chiamata c)
        {
            string e = Verifica(c);
            if (e != null)
            {
                return e;
            }
            DateTime? inizio = Data(c.A(0), "ddMMyyHHmm");
            if (inizio == null)
            {
                return "Orario non valido.";
            }
            Prenotazione pagamento = new Prenotazione();
            pagamento.TipoRichiestaStripe = c.Fine(10);
            pagamento.Pgi = c.Fine(8) == "" ? null : c.Fine(8);
            pagamento.Pgs = Numero(c.Fine(7));
            pagamento.Pgt = Numero(c.Fine(6));
            pagamento.Pge = Numero(c.Fine(5));
            pagamento.Pgm = c.Fine(3) == "" ? null : c.Fine(3);
            if (pagamento.Pgt == null)
            {
                pagamento.Pgs = null;
            }
            e = Prenota(c.Negozio, c.Cliente.Username, c.Cliente, inizio.Value, Intero(c.A(1)), c.A(2), c.Mezzo(3, 11), Intero(c.Fine(11)), pagamento);
            if (e != null)
            {
                return e;
            }
            return "OK" + JsonFidelity(FidelityDi(c.Negozio, c.Cliente));
        }

        /// <summary>
        /// Books [inizio, inizio + the operator's minutes for the service). Returns null, or the
        /// refusal shown to the user.
        /// </summary>
        string Prenota(Negozio n, string username, Cliente cl, DateTime inizio, int ti, string pa, string nota, int sl, Prenotazione pagamento)
        {
            Operatore op = n.OperatoreDi(pa);
            if (op == null)
            {
                return "Operatore " + pa + " non trovato.";
            }
            Servizio s = n.ServizioIn(ti);
            if (s == null)
            {
                return "Servizio non valido.";
            }
            int durata = op.DurataDi(ti);
            if (durata <= 0)
            {
                return op.Nome + " non esegue il servizio " + s.Nome + ".";
            }
            DateTime adesso = DateTime.Now;
            DateTime fine = inizio.AddMinutes(durata);
            if (inizio < adesso)
            {
                return "Non è possibile prenotare un orario già passato.";
            }
            if (n.Festivo(inizio))
            {
                return "Il " + Giorno(inizio) + " il salone è chiuso.";
            }
            if (op.FerieIl(inizio) != null)
            {
                return op.Nome + " è in ferie il " + Giorno(inizio) + ".";
            }
            if (!op.FasceDel(inizio).Any(x => x.Da <= inizio && fine <= x.A))
            {
                return "Il servizio " + s.Nome + " delle " + Ora(inizio) + " del " + Giorno(inizio) + " non rientra nell'orario di lavoro di " + op.Nome + ": scegli un altro orario.";
            }
            if (!n.Liberi(op, inizio.Date, username, adesso).Any(x => x.Da <= inizio && fine <= x.A))
            {
                return "L'orario delle " + Ora(inizio) + " del " + Giorno(inizio) + " con " + op.Nome + " non è più disponibile: scegli un altro orario.";
            }

            Prenotazione p = pagamento ?? new Prenotazione();
            p.Username = username;
            p.Inizio = inizio;
            p.Operatore = op.Nome;
            p.Servizio = ti;
            p.Durata = durata;
            p.Nota = nota;
            p.Sl = sl;
            p.Creata = adesso;

            // Fidelity points, as the app computes them (protocol 5.7)
            if (cl != null && n.Fidelity.Abilitata && cl.FidelityAttivata)
            {
                Fidelity f = FidelityDi(n, cl);
                if (f.FidelityPuntiBase + f.FidelityPuntiFuturi < f.FidelitySogliaBase)
                {
                    double prezzo = n.PrezzoScontato(s);
                    int dow = (int)inizio.DayOfWeek;
                    int punti = (int)(n.Fidelity.ValGiorno[dow] * prezzo);
                    bool giaDoppi = n.Prenotazioni.Any(x => x.Username == username && x.PuntiDoppi && x.Inizio >= DateTime.Today);
                    if (!giaDoppi && n.Fidelity.DataBuster >= inizio && n.Fidelity.X2Giorno[dow])
                    {
                        punti *= 2;
                        p.PuntiDoppi = true;
                    }
                    p.Punti = punti;
                    if (f.FidelityPuntiBase + f.FidelityPuntiFuturi + punti >= f.FidelitySogliaBase && cl.DataPremio < adesso)
                    {
                        cl.DataPremio = inizio;
                        p.Prm = (int)Math.Round(prezzo * n.Fidelity.ScontoBase);
                    }
                }
                if (inizio.Date.AddDays(n.Fidelity.GiorniValidita) > cl.DataFidelity)
                {
                    cl.DataFidelity = inizio.Date.AddDays(n.Fidelity.GiorniValidita);
                }
            }
            n.Prenotazioni.Add(p);
            n.Blocchi.RemoveAll(x => x.Username == username);
            Aggiorna(n);
            return null;
        }

        string BloccaPrenotazione(Chiamata c)
        {
            string e = Verifica(c);
            if (e != null)
            {
                return e;
            }
            Negozio n = c.Negozio;
            Operatore op = n.OperatoreDi(c.A(0));
            DateTime? inizio = Data(c.A(1), "ddMMyyHHmm");
            int durata = op == null ? 0 : op.DurataDi(Intero(c.A(2)));
            DateTime adesso = DateTime.Now;
            // paying the balance of one's own booking (J48) holds the slot that booking already has
            bool propria = op != null && n.Prenotazioni.Any(x => x.Username == c.Cliente.Username && x.Operatore == op.Nome && x.Inizio == inizio);
            if (!propria && (op == null || inizio == null || durata <= 0 || inizio < adesso
                || !n.Liberi(op, inizio.Value.Date, c.Cliente.Username, adesso).Any(x => x.Da <= inizio && inizio.Value.AddMinutes(durata) <= x.A)))
            {
                return "Orario non più disponibile.";
            }
            n.Blocchi.RemoveAll(x => x.Username == c.Cliente.Username);
            n.Blocchi.Add(new Blocco { Username = c.Cliente.Username, Operatore = op.Nome, Inizio = inizio.Value, Durata = durata, Scadenza = adesso.AddMinutes(10) });
            Aggiorna(n);
            return "OK";
        }

        string PrenotazioniMobileGet(Chiamata c)
        {
            List<string> utenti = c.Arg.Take(5).Where(x => x != "").ToList();
            return Json(c.Negozio.Prenotazioni.Where(x => utenti.Contains(x.Username) && x.Inizio >= DateTime.Today).OrderBy(x => x.Inizio).Select(p => new
            {
                Or = p.Or,
                Pa = p.Operatore,
                Ti = p.Servizio,
                No = p.Username,
                Nt = p.Nota ?? "",
                Sl = p.Sl,
                Pm = p.Pm,
                Pgt = p.Pgt,
                Pge = p.Pge,
                Pgs = p.Pgs,
                Pgi = p.Pgi,
                Pgm = p.Pgm,
                Ptr = p.Ptr,
                Prm = p.Prm,
                Pn = p.Punti,
                Pd = p.PuntiDoppi ? (int?)1 : null
            }));
        }

        string PrenotazioneDelete(Chiamata c)
        {
            if (c.Demo)
            {
                return "Oops, " + SoloDemo;
            }
            Negozio n = c.Negozio;
            Prenotazione p = n.Prenotazioni.FirstOrDefault(x => x.Username == c.A(0) && x.Or == c.A(1) && x.Operatore == c.A(3));
            if (p == null)
            {
                return "Oops, la prenotazione non è stata trovata.";
            }
            if (p.Inizio < DateTime.Now)
            {
                return "Oops, non puoi eliminare una prenotazione già passata.";
            }
            Cancella(n, p);
            return "OK" + JsonFidelity(FidelityDi(n, n.ClienteDi(p.Username)));
        }

        /// <summary>
        /// Removes a booking, takes its points and prize back, and tells the waiting list that a
        /// place is free.
        /// </summary>
        void Cancella(Negozio n, Prenotazione p)
        {
            n.Prenotazioni.Remove(p);
            Cliente cl = n.ClienteDi(p.Username);
            if (cl != null && cl.DataPremio == p.Inizio)
            {
                cl.DataPremio = DateTime.MinValue;
            }
            foreach (RichiestaAttesa r in n.ListaAttesa.Where(x => x.Giorno.Date == p.Inizio.Date && x.Operatore == p.Operatore && x.Username != p.Username))
            {
                if (r.Periodo == 0 || (r.Periodo == 1) == (p.Inizio.Hour < 13))
                {
                    n.Notifiche.Add(new NotificaCliente
                    {
                        Username = r.Username,
                        Data = DateTime.Now,
                        Notifica = "Si è liberato un posto il " + Giorno(p.Inizio) + " alle " + Ora(p.Inizio) + " con " + p.Operatore + ": prenota subito dall'app."
                    });
                }
            }
            Aggiorna(n);
        }

        /// <summary>
        /// Nt arrives as the whole chat the app rebuilt; the server copy stays authoritative and
        /// only NotaAggiunta is appended as a customer line. A CmpExpiredTime object is stored as it is.
        /// </summary>
        string PrenotazioneNotaSet3(Chiamata c)
        {
            Negozio n = c.Negozio;
            int iPa = -1;
            for (int i = 3; i < c.Arg.Length; i++)
            {
                if (n.OperatoreDi(c.Arg[i]) != null)
                {
                    iPa = i;
                    break;
                }
            }
            if (iPa < 0)
            {
                return "Operatore non trovato.";
            }
            string nt = string.Join("/", c.Grezzi, 2, iPa - 2).Trim();
            string aggiunta = c.Mezzo(iPa + 1, 1);
            Prenotazione p = n.Prenotazioni.FirstOrDefault(x => x.Username == c.A(0) && x.Or == c.A(1) && x.Operatore == c.Arg[iPa]);
            if (p == null)
            {
                return "La prenotazione non è stata trovata.";
            }
            if (nt.StartsWith("{"))
            {
                p.Nota = nt;
            }
            else
            {
                if (aggiunta == "")
                {
                    return "Scrivi un messaggio da inviare.";
                }
                AggiungiChat(p, 1, aggiunta);
            }
            Aggiorna(n);
            return "OK";
        }

        /// <summary>
        /// Appends a chat line (Cliente 1 = customer, 0 = shop); a plain-text note becomes the first line.
        /// </summary>
        static void AggiungiChat(Prenotazione p, int cliente, string testo)
        {
            JArray chat = null;
            try
            {
                chat = JsonConvert.DeserializeObject(p.Nota ?? "") as JArray;
            }
            catch (Exception)
            {
            }
            if (chat == null)
            {
                chat = new JArray();
                if (!string.IsNullOrEmpty(p.Nota))
                {
                    chat.Add(JObject.FromObject(new { Cliente = 1, NotaChat = p.Nota, DataChat = p.Creata.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture) }));
                }
            }
            chat.Add(JObject.FromObject(new { Cliente = cliente, NotaChat = testo.Replace("/", "-"), DataChat = DateTime.Now.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture) }));
            p.Nota = chat.ToString(Formatting.None);
        }

        string PagamentoSaldoCompleto(Chiamata c)
        {
            string e = Verifica(c);
            if (e != null)
            {
                return e;
            }
            Prenotazione p = c.Negozio.Prenotazioni.FirstOrDefault(x => x.Or == c.A(3) && x.Operatore == c.A(4));
            if (p == null)
            {
                return "Prenotazione non trovata.";
            }
            p.Pgi = c.A(1);
            p.Pgs = Numero(c.A(2));
            p.Pgt = Numero(c.A(5));
            p.Pge = Numero(c.A(6));
            p.Pgm = c.A(7);
            p.Ptr = "txn_" + Guid.NewGuid().ToString("N").Substring(0, 24);
            Aggiorna(c.Negozio);
            return p.Ptr;
        }

        /// <summary>
        /// The shop charges the balance to the customer's saved card (Or and Pa find the booking).
        /// </summary>
        string SaldaPagamento(Chiamata c)
        {
            string e = Verifica(c);
            if (e != null)
            {
                return e;
            }
            Prenotazione p = c.Negozio.Prenotazioni.FirstOrDefault(x => x.Or == c.A(3) && x.Operatore == c.A(4));
            if (p == null)
            {
                return "Prenotazione non trovata.";
            }
            if (c.Cliente.StripeClienteId == "" || c.A(0) != c.Cliente.StripeClienteId)
            {
                return "Nessuna carta salvata: imposta un metodo di pagamento.";
            }
            if ((p.Pge ?? 0) >= (p.Pgt ?? 0))
            {
                return "La prenotazione è già pagata.";
            }
            p.Pge = p.Pgt;
            p.Pgs = 4;
            Aggiorna(c.Negozio);
            return "OK";
        }

        #endregion

        #region Waiting list

        string PrenotaSospesoAdd(Chiamata c)
        {
            string e = Verifica(c);
            if (e != null)
            {
                return e;
            }
            Negozio n = c.Negozio;
            DateTime? giorno = Data(c.A(0), "ddMMyy");
            string pa = c.Mezzo(3, 1);
            if (giorno == null || giorno < DateTime.Today)
            {
                return "Giorno non valido.";
            }
            if (n.OperatoreDi(pa) == null)
            {
                return "Operatore " + pa + " non trovato.";
            }
            n.ListaAttesa.RemoveAll(x => x.Username == c.Cliente.Username && x.Giorno == giorno && x.Operatore == pa);
            n.ListaAttesa.Add(new RichiestaAttesa
            {
                Username = c.Cliente.Username,
                Giorno = giorno.Value,
                Periodo = Intero(c.A(1)),
                Servizio = Intero(c.A(2)),
                Operatore = pa,
                Nominativo = (c.Cliente.Nome + " " + c.Cliente.Cognome).Trim()
            });
            Aggiorna(n);
            return "OK";
        }

        string PrenotazioniSospeseMobileGet(Chiamata c)
        {
            List<string> utenti = c.Arg.Take(5).Where(x => x != "").ToList();
            return Json(c.Negozio.ListaAttesa.Where(x => utenti.Contains(x.Username) && x.Giorno >= DateTime.Today).OrderBy(x => x.Giorno).Select(r => new
            {
                Or = r.Giorno.ToString("ddMMyy", CultureInfo.InvariantCulture),
                Pe = r.Periodo,
                No = r.Username,
                Ti = r.Servizio,
                Pa = r.Operatore,
                Nm = r.Nominativo,
                Pn = 0
            }));
        }

        string PrenotazioneSospesaDelete(Chiamata c)
        {
            Negozio n = c.Negozio;
            string giorno = c.A(1).Length > 6 ? c.A(1).Substring(0, 6) : c.A(1);
            if (n.ListaAttesa.RemoveAll(x => x.Username == c.A(0) && x.Giorno.ToString("ddMMyy", CultureInfo.InvariantCulture) == giorno) == 0)
            {
                return "Richiesta non trovata.";
            }
            Aggiorna(n);
            return "OK";
        }

        #endregion

        #region Vouchers, notifications, friends, reviews

        string BuoniScontoGet(Chiamata c)
        {
            return Json(c.Negozio.Buoni.Where(x => x.Username == c.A(0) && x.Attivato).OrderBy(x => x.DataBuono).Select(b => new
            {
                CodiceBuono = b.CodiceBuono,
                Descrizione = b.Descrizione,
                Messaggio = b.Messaggio,
                DataBuono = b.DataBuono,
                DataScadenza = b.DataScadenza,
                Valore = b.Valore,
                Attivato = b.Attivato,
                ElencoServizi = b.ElencoServizi == null ? "" : b.ElencoServizi.ToString(Formatting.None)
            }));
        }

        string BuonoScontoAttiva(Chiamata c)
        {
            string e = Verifica(c);
            if (e != null)
            {
                return e;
            }
            string codice = c.A(1);
            Buono b = c.Negozio.Buoni.FirstOrDefault(x => x.CodiceBuono == codice && (x.Username == c.Cliente.Username || x.Username == ""));
            if (b == null)
            {
                return "Il codice " + codice + " non corrisponde a nessun buono.";
            }
            if (b.Attivato)
            {
                return "Il buono " + codice + " è già stato attivato.";
            }
            if (b.DataScadenza < DateTime.Today)
            {
                return "Il buono " + codice + " è scaduto il " + Giorno(b.DataScadenza) + ".";
            }
            b.Attivato = true;
            b.Username = c.Cliente.Username;
            Aggiorna(c.Negozio);
            return "OK";
        }

        string NotificheGet(Chiamata c)
        {
            DateTime dal = Data(c.A(1), "ddMMyyHHmm") ?? DateTime.MinValue;
            return Json(c.Negozio.Notifiche.Where(x => x.Username == c.A(0) && x.Data > dal).OrderByDescending(x => x.Data).Select(x => new
            {
                Data = x.Data,
                Notifica = x.Notifica,
                Tipo = x.Tipo,
                Gruppo = x.Gruppo,
                CodiceNotifica = x.CodiceNotifica,
                Extra1 = x.Extra1,
                Extra2 = x.Extra2,
                Extra3 = x.Extra3,
                Extra4 = x.Extra4,
                Extra5 = x.Extra5
            }));
        }

        string CreaCodiceAmico(Chiamata c)
        {
            if (!c.Negozio.PresentaAmiciAbilitata)
            {
                return "ER01 Presenta un amico non è attivo in questo negozio.";
            }
            if (Verifica(c) != null)
            {
                return "ER02 " + Verifica(c);
            }
            if (c.Cliente.CodiceAmico == 0)
            {
                Random r = new Random();
                int codice;
                do
                {
                    codice = r.Next(100000, 1000000);
                }
                while (dati.Negozi.Any(n => n.Clienti.Any(x => x.CodiceAmico == codice)));
                c.Cliente.CodiceAmico = codice;
                Aggiorna(c.Negozio);
            }
            return c.Cliente.CodiceAmico.ToString(CultureInfo.InvariantCulture);
        }

        string AmiciGet(Chiamata c)
        {
            Negozio n = c.Negozio;
            string codice = c.A(0);
            return Json(new
            {
                ElencoAmici = n.Clienti.Where(x => codice != "0" && x.PresentatoDa == codice).Select(x => new
                {
                    Nome = x.Nome,
                    Cognome = x.Cognome,
                    Username = x.Username,
                    PresentaAmiciConfermato = n.Prenotazioni.Any(p => p.Username == x.Username && p.Inizio.Date < DateTime.Today)
                })
            });
        }

        string ConfermaRecensione2(Chiamata c)
        {
            int stelline = Intero(c.A(0));
            if (stelline < 1 || stelline > 5)
            {
                return "Valutazione non valida.";
            }
            string username = c.Fine(2) != "" ? c.Fine(2) : c.Username;
            c.Negozio.Recensioni.Add(new Recensione
            {
                Username = username,
                Stelline = stelline,
                Testo = c.Mezzo(1, 5),
                NomeBuono = c.Fine(5),
                Privata = c.Fine(4),
                Data = DateTime.Now
            });
            c.Negozio.Notifiche.RemoveAll(x => x.Username == username && x.CodiceNotifica == 2);
            Aggiorna(c.Negozio);
            return "OK";
        }

        #endregion

        #region Shop

        string CarrelloGet(Chiamata c)
        {
            string carrello;
            return c.Cliente != null && c.Negozio.Carrelli.TryGetValue(c.Cliente.Username, out carrello) ? carrello : "";
        }

        string CarrelloSet(Chiamata c)
        {
            string e = Verifica(c);
            if (e != null)
            {
                return e;
            }
            if (string.IsNullOrEmpty(c.Carico))
            {
                c.Negozio.Carrelli.Remove(c.Cliente.Username);
            }
            else
            {
                c.Negozio.Carrelli[c.Cliente.Username] = c.Carico;
            }
            Aggiorna(c.Negozio);
            return "OK";
        }

        string ConfermaCarrello(Chiamata c)
        {
            string e = Verifica(c);
            if (e != null)
            {
                return e;
            }
            Negozio n = c.Negozio;
            JArray righe;
            try
            {
                righe = JArray.Parse(c.Carico ?? "");
            }
            catch (Exception)
            {
                return "Carrello non valido.";
            }
            if (righe.Count == 0)
            {
                return "Il carrello è vuoto.";
            }
            double totale = 0;
            foreach (JToken r in righe)
            {
                int quantita = (int?)r["Quantità"] ?? 0;
                totale += ((double?)r["Prezzo"] ?? 0) * quantita;
                Prodotto p = n.Prodotti.FirstOrDefault(x => x.Id == ((int?)r["ProdottoId"] ?? 0));
                if (p != null && p.QtMagazzino > 0)
                {
                    p.QtMagazzino = Math.Max(0, p.QtMagazzino - quantita);
                }
            }
            n.Ordini.Add(new Ordine
            {
                Id = n.Ordini.Count == 0 ? 1 : n.Ordini.Max(x => x.Id) + 1,
                Data = DateTime.Now,
                Username = c.Cliente.Username,
                ElencoOrdiniJsn = c.Carico,
                Totale = Math.Round(totale, 2)
            });
            n.VersioneMagazzino++;
            Aggiorna(n);
            return "OK";
        }

        string OrdiniGet(Chiamata c)
        {
            DateTime dal = Data(c.A(0), "ddMMyy") ?? DateTime.MinValue;
            DateTime al = Data(c.A(1), "ddMMyy") ?? DateTime.Today;
            string u = c.Cliente == null ? "" : c.Cliente.Username;
            return Json(new { ElencoOrdini = c.Negozio.Ordini.Where(x => x.Username == u && x.Data.Date >= dal && x.Data.Date <= al).OrderByDescending(x => x.Data) });
        }

        string OrdineDelete(Chiamata c)
        {
            string e = Verifica(c);
            if (e != null)
            {
                return e;
            }
            Negozio n = c.Negozio;
            Ordine o = n.Ordini.FirstOrDefault(x => x.Id == Intero(c.A(0)) && x.Username == c.Cliente.Username);
            if (o == null)
            {
                return "Ordine non trovato.";
            }
            if (o.Evaso || o.Pagato || o.Data <= DateTime.Now.AddMinutes(-60))
            {
                return "L'ordine non può più essere annullato: contatta il negozio.";
            }
            foreach (JToken r in JArray.Parse(o.ElencoOrdiniJsn))
            {
                Prodotto p = n.Prodotti.FirstOrDefault(x => x.Id == ((int?)r["ProdottoId"] ?? 0));
                if (p != null && !((bool?)r["Preordine"] ?? false))
                {
                    p.QtMagazzino += (int?)r["Quantità"] ?? 0;
                }
            }
            n.Ordini.Remove(o);
            n.VersioneMagazzino++;
            Aggiorna(n);
            return "OK";
        }

        #endregion

        #region Fidelity

        /// <summary>
        /// The customer's card; points of bookings already done move from future to base, the
        /// prize is used up when its booking has passed, and base points lapse after DataFidelity.
        /// </summary>
        Fidelity FidelityDi(Negozio n, Cliente cl)
        {
            ImpostazioniFidelity imp = n.Fidelity;
            Fidelity f = new Fidelity();
            f.Abilitata = imp.Abilitata;
            f.FidelitySogliaBase = imp.SogliaBase > 0 ? imp.SogliaBase : 1;
            f.FidelityScontoBase = imp.ScontoBase;
            f.FidelityValGiorno = imp.ValGiorno.ToArray();
            f.FidelityX2Giorno = imp.X2Giorno.ToArray();
            f.DataBuster = imp.DataBuster;
            f.DataPremio = DateTime.MinValue;
            f.DataFidelity = DateTime.Today;
            if (cl == null)
            {
                return f;
            }
            DateTime adesso = DateTime.Now;
            if (cl.DataFidelity < DateTime.Today)
            {
                cl.PuntiBase = 0;
            }
            foreach (Prenotazione p in n.Prenotazioni.Where(x => x.Username == cl.Username && !x.Accreditata && x.Inizio < adesso))
            {
                p.Accreditata = true;
                cl.PuntiBase += p.Punti;
                if (p.Inizio == cl.DataPremio)
                {
                    cl.PuntiBase = Math.Max(0, cl.PuntiBase - imp.SogliaBase);
                }
            }
            f.Attivata = cl.FidelityAttivata;
            f.FidelityPuntiBase = cl.PuntiBase;
            f.FidelityPuntiFuturi = n.Prenotazioni.Where(x => x.Username == cl.Username && !x.Accreditata).Sum(x => x.Punti);
            f.DataPremio = cl.DataPremio;
            f.DataFidelity = cl.DataFidelity;
            return f;
        }

        /// <summary>
        /// Whole numbers in FidelityValGiorno go out without ".0", so an int[] or double[] on the
        /// app side reads them alike.
        /// </summary>
        static string JsonFidelity(Fidelity f)
        {
            return Json(new
            {
                Abilitata = f.Abilitata,
                Attivata = f.Attivata,
                FidelitySogliaBase = f.FidelitySogliaBase,
                FidelityPuntiBase = f.FidelityPuntiBase,
                FidelityPuntiFuturi = f.FidelityPuntiFuturi,
                FidelityScontoBase = f.FidelityScontoBase,
                FidelityValGiorno = f.FidelityValGiorno.Select(x => x == Math.Floor(x) ? (object)(long)x : x).ToArray(),
                FidelityX2Giorno = f.FidelityX2Giorno,
                DataBuster = f.DataBuster,
                DataPremio = f.DataPremio,
                DataFidelity = f.DataFidelity
            });
        }

        #endregion
    }
}
