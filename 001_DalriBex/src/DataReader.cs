/*
 * Client for the booking server. Each public method builds a slash-separated command path, and
 * Request, Request2 or Request_With_bufferData sends it by HTTP POST and returns the server's
 * reply as text. Request puts the selected profile's Key, Username and Password in front of the
 * path and posts to a URL ending in the stored language. Request2 posts the caller's path as is,
 * and its callers supply their own credentials. Bodies and replies travel as Base64, and every
 * failure, whether network, timeout or bad reply, ends as an empty string. App.Server, App.Porta
 * and App.dataStore must be set before any call.
 */
using DalriBex.Pages;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Xamarin.Forms;

namespace DalriBex
{
    /// <summary>
    /// Holds no state of its own; every call reads the static App server, port and profile values
    /// at the moment it runs, so a profile switch takes effect on the next request.
    /// </summary>
    public class DataReader
    {
        /// <summary>
        /// Puts the profile credentials in front of Data before sending, so "OrariGet/" becomes
        /// key/username/password/OrariGet/, and then posts that to the language-specific URL.
        /// </summary>
        public string Request(string Data)
        {
            try
            {
                // The last URL segment is what ValoreGet returns for "Lingua", with the number of
                // Lingua_.Italiano passed as its second argument.
                string URL = "http://" + App.Server + ":" + App.Porta + "/$1/" + DalriBex.Data.DataStore.ValoreGet("Lingua", ((int)Lingua_.Italiano).ToString());
                // When ProfiloSelezionato is null this line throws, and the method returns an
                // empty string without contacting the server.
                Data = App.dataStore.ProfiloSelezionato.Key + "/" + App.dataStore.ProfiloSelezionato.Username + "/" + App.dataStore.ProfiloSelezionato.Password + "/" + Data;
                return WebRequestSend(URL, Data);
            }
            catch (Exception ex)
            {
            }
            return "";
        }
        /// <summary>
        /// Posts Data unchanged to the URL without the language segment. The methods that call it
        /// place a key, username and password at the start of Data themselves.
        /// </summary>
        public string Request2(string Data)
        {
            try
            {
                string URL = "http://" + App.Server + ":" + App.Porta + "/$1";

                return WebRequestSend(URL, Data);
            }
            catch (Exception ex)
            {
            }
            return "";
        }
        /// <summary>
        /// Unlike Request, the credentials and command are Base64-encoded into the URL itself and
        /// the body carries DataBuffer byte for byte. The caller chooses the timeout in
        /// milliseconds.
        /// </summary>
        public string Request_With_bufferData(int Timeout, string Chiamata, byte[] DataBuffer)
        {
            try
            {
                string URL = "http://" + App.Server + ":" + App.Porta + "/$1/" + DalriBex.Data.DataStore.ValoreGet("Lingua", ((int)Lingua_.Italiano).ToString());
                // The trailing slash after Chiamata is part of the encoded text, so the command
                // string should already end in a slash, as CarrelloSet's "CarrelloSet/" does.
                string str = App.dataStore.ProfiloSelezionato.Key + "/" + App.dataStore.ProfiloSelezionato.Username + "/" + App.dataStore.ProfiloSelezionato.Password + "/" + Chiamata + "/";
                str = Convert.ToBase64String(Encoding.UTF8.GetBytes(str));

                WebRequest request = WebRequest.Create(URL + "/" + str);
                request.Timeout = Timeout;
                request.Method = "POST";
                // ContentLength must equal the number of bytes written to the request stream
                // below, or the request fails and the method returns an empty string.
                request.ContentLength = DataBuffer.Length;
                request.ContentType = "application/x-www-form-urlencoded";

                Stream stream = request.GetRequestStream();
                stream.Write(DataBuffer, 0, DataBuffer.Length);
                stream.Close();

                // GetResponse sends the request and waits up to Timeout; a timeout or an HTTP
                // error status throws into the catch.
                var objResponse = request.GetResponse();
                string responseText = new StreamReader(objResponse.GetResponseStream()).ReadToEnd();
                objResponse.Close();
                // The reply body must be Base64. Any other text makes FromBase64String throw, and
                // the caller gets an empty string.
                return Encoding.UTF8.GetString(Convert.FromBase64String(responseText));
            }
            catch (Exception ex)
            {
            }
            return "";
        }

        /// <summary>
        /// Shared sender for Request and Request2. It encodes DataRequest as UTF-8 and then Base64,
        /// posts it with a fixed 5-second timeout, and decodes the Base64 reply back to UTF-8 text.
        /// </summary>
        public string WebRequestSend(string URL, string DataRequest)
        {
            try
            {
                string Data64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(DataRequest));

                WebRequest request = WebRequest.Create(URL);
                request.Timeout = 5000;
                request.Method = "POST";
                // Base64 output is pure ASCII, so the character count equals the byte count
                // written below; a 9-byte request becomes 12 characters and 12 bytes.
                request.ContentLength = Data64.Length;
                request.ContentType = "application/x-www-form-urlencoded";

                Stream stream = request.GetRequestStream();
                var dataArray = Encoding.UTF8.GetBytes(Data64);
                stream.Write(dataArray, 0, Data64.Length);
                stream.Close();

                var objResponse = request.GetResponse();
                var responseText = new StreamReader(objResponse.GetResponseStream()).ReadToEnd();
                objResponse.Close();
                // An empty reply decodes to an empty string, which callers cannot tell apart from
                // the failure result.
                return Encoding.UTF8.GetString(Convert.FromBase64String(responseText));
            }
            catch (Exception ex)
            {
            }
            return "";
        }

        public string OrariGet()
        {
            return Request("OrariGet/");
        }
        public string MessServiceGet()
        {
            return Request("MessServiceGet/");
        }

        /// <summary>
        /// Sends the app version from the platform's IAppVersionAndBuild service and a device code:
        /// 1 when running on iOS and 0 on every other platform.
        /// </summary>
        public string InitGet()
        {
            string Version = DependencyService.Get<DalriBex.Interface.IAppVersionAndBuild>().GetVersionNumber();
            int Dispositivo = 0;
            if (Device.RuntimePlatform == "iOS")
                Dispositivo = 1;
            return Request("InitGet/" + Version + "/" + Dispositivo + "/");
        }
        /// <summary>
        /// Sends the given key, username and password in place of the selected profile's
        /// credentials by placing them at the front of a Request2 path.
        /// </summary>
        public string InitTestGet(string Key, string Username, string Password)
        {
            return Request2(Key + "/" + Username + "/" + Password + "/InitGet/");
        }
        /// <summary>
        /// The five usernames fill fixed positions; an empty or null name still leaves its slash,
        /// so later names keep their places.
        /// </summary>
        public string PrenotazioniSospeseMobileGet(string Username1, string Username2, string Username3, string Username4, string Username5)
        {
            return Request("PrenotazioniSospeseMobileGet/" + Username1 + "/" + Username2 + "/" + Username3 + "/" + Username4 + "/" + Username5 + "/");
        }
        /// <summary>
        /// Appends the booking's Or, Ti, Pa, Nt and Sl values, then the payment fields, and ends
        /// with Tipologia, which is always 2. The segments carry no names, so their meaning rests
        /// on their order, and moving one shifts every later one.
        /// </summary>
        public string PrenotazioneAdd(CmpPrenotazioni cmpPrenotazione, PromemoriaPage._TipoRichiestaStripe TipoRichiestaStripe, string StripeAccount, string PaymentId, PagamentoStato_ StatoPagamento, string PagamentoTotale, string PagamentoPagato, string PagamentoParziale, string PagamentoMetodoId)
        {
            int Tipologia = 2;
            // The request-type enum is appended through its name, while StatoPagamento is cast to
            // its number.
            return Request("PrenotazioneAdd/" + cmpPrenotazione.Or + "/" + cmpPrenotazione.Ti + "/" + cmpPrenotazione.Pa + "/" + cmpPrenotazione.Nt + "/ " + cmpPrenotazione.Sl + "/" + TipoRichiestaStripe + "/" + StripeAccount + "/" + PaymentId + "/" + (int)StatoPagamento + "/" + PagamentoTotale + "/" + PagamentoPagato + "/" + PagamentoParziale + "/" + PagamentoMetodoId + "/" + Tipologia + "/");
        }
        public string PrenotazioneDelete(CmpPrenotazioni cmpPrenotazione, double SpeseGestione, MetodoPagamento_ MetodoPagamento)
        {
            int Tipologia = 2;
            // The third segment is always 0, MetodoPagamento goes as its number, and the account
            // id comes from a static App field, not from a parameter.
            return Request("PrenotazioneDelete/" + cmpPrenotazione.No + "/" + cmpPrenotazione.Or + "/0/" + cmpPrenotazione.Pa + "/" + cmpPrenotazione.Pm + "/" + (int)MetodoPagamento + "/" + App.StripeAccountId + "/" + SpeseGestione + "/" + Tipologia + "/");
        }
        public string ParrucchieriGetMobile()
        {
            return Request("ParrucchieriGetMobile/");
        }
        public string ParrucchieriCount()
        {
            return Request("ParrucchieriCount/");
        }
        public string GiorniGet()
        {
            return Request("GiorniGet/");
        }
        /// <summary>
        /// Turns the seven weekday flags into "1" or "0" segments from Monday to Sunday after the
        /// Giorni value; with only Monday and Friday set, the tail reads /1/0/0/0/1/0/0/.
        /// </summary>
        public string GiorniSet(CmpGiorni cmpGiorni)
        {
            try
            {
                string[] Tmp = new string[7];

                // Any value other than true becomes "0".
                Tmp[0] = cmpGiorni.Lunedì == true ? "1" : "0";
                Tmp[1] = cmpGiorni.Martedì == true ? "1" : "0";
                Tmp[2] = cmpGiorni.Mercoledì == true ? "1" : "0";
                Tmp[3] = cmpGiorni.Giovedì == true ? "1" : "0";
                Tmp[4] = cmpGiorni.Venerdì == true ? "1" : "0";
                Tmp[5] = cmpGiorni.Sabato == true ? "1" : "0";
                Tmp[6] = cmpGiorni.Domenica == true ? "1" : "0";
                return Request("GiorniSet/" + cmpGiorni.Giorni + "/" + Tmp[0] + "/" + Tmp[1] + "/" + Tmp[2] + "/" + Tmp[3] + "/" + Tmp[4] + "/" + Tmp[5] + "/" + Tmp[6] + "/");
            }
            catch (Exception ex)
            {
            }
            // Request already returns an empty string on failure, so this line is reached only
            // when building the path throws, for example when cmpGiorni is null.
            return "";
        }
        public string ClientiResetPassword(string Username)
        {
            return Request("ClientiResetPassword/" + Username + "/");
        }
        public string ClienteDelete(string Username, string Password)
        {
            return Request("ClienteDelete/" + Username);
        }

        public string OrariExtra(string parrucchiere, string orario)
        {
            return Request("OrariExtra/" + parrucchiere + "/" + orario + "/");
        }
        public string ParrucchieriAssenzaSet(string parrucchiere, string inizioAssenza, string fineAssenza)
        {
            return Request("ParrucchieriAssenzaSet/" + parrucchiere + "/" + inizioAssenza + "/" + fineAssenza +"/");
        }
        public string ParrucchieriAssenzaDelete(string parrucchiere, string giorno)
        {
            return Request("ParrucchieriAssenzaDelete/" + parrucchiere + "/" + giorno + "/");
        }
        public string PrenotaSospesoAdd(string Giorno, PeriodoSospesa Periodo, int Servizio, string Parrucchiere)
        {
            return Request("PrenotaSospesoAdd/" + Giorno + "/" + (int)Periodo + "/" + Servizio + "/" + Parrucchiere + "/");
        }
        public string PrenotazioneSospesaDelete(string Username, string Giorno)
        {
            return Request("PrenotazioneSospesaDelete/" + Username + "/" + Giorno + "/");
        }
        public string PrenotazioniMobileGet(string Username1, string Username2, string Username3, string Username4, string Username5)
        {
            return Request("PrenotazioniMobileGet/" + Username1 + "/" + Username2 + "/" + Username3 + "/" + Username4 + "/" + Username5 + "/");
        }
        /// <summary>
        /// FestivitàDelete and FestivitàAdd both append the literal "00" to giorno, so a
        /// six-character day is sent as eight characters.
        /// </summary>
        public string FestivitàDelete(string giorno)
        {
            // The server command is FestivoDelete, a different name from this method's.
            return Request("FestivoDelete/" + giorno + "00/");
        }
        public string FestivitàAdd(string giorno)
        {
            return Request("FestivoAdd/" + giorno + "00/");
        }
        public string ClienteGet(string Username, string Password)
        {
            return Request("ClienteGet/" + Username + "/" + Password + "/");
        }
        /// <summary>
        /// Goes through Request2 with the old username and password as credentials, while the new
        /// username, password and other account fields follow in the path. The birth date is sent
        /// as ddMMyyyy.
        /// </summary>
        public string ClienteUpdate(CmpAccount account, string Key, string UsernameOld, string PasswordOld)
        {
            return Request2(Key + "/" + UsernameOld + "/" + PasswordOld + "/ClienteUpdate/Mobile/" + account.Nome + "/" + account.Cognome + "/" + account.Cellulare + "/" + account.Mail + "/0/" + account.Username + "/" + account.Password + "/" + account.DataNascita.ToString("ddMMyyyy") + "/");
        }
        /// <summary>
        /// Uses the new account's own username and password as the credential prefix, because
        /// Request2 does not read the selected profile.
        /// </summary>
        public string ClienteAdd(string Key, CmpAccount account, string Latitudine, string Longitudine)
        {
            return Request2(Key + "/" + account.Username + "/" + account.Password + "/ClienteAdd/" + account.Nome + "/" + account.Cognome + "/" + account.Cellulare + "/" + account.Mail + "/" + Latitudine + "/" + Longitudine + "/" + account.DataNascita.ToString("ddMMyyyy")+ "/" + account.CodiceAmico + "/");
        }
        /// <summary>
        /// Sends 0 as key, username and password, so the call needs no profile at all.
        /// </summary>
        public string LicenzeMobileGet(string TipoLicenza, string Lat, string Lon, string Provincia)
        {
            return Request2("0/0/0/LicenzeMobileGet/" + TipoLicenza + "/" + Lat + "/" + Lon + "/" + Provincia + "/");
        }
        public string LastUpdateGet()
        {
            return Request("LastUpdateGet/");
        }
        public string ServiziMobileGet()
        {
            return Request("ServiziMobileGet/");
        }
        /// <summary>
        /// Follows the same pattern as Request_With_bufferData: encoded credentials and command in
        /// the URL and raw image bytes as the body. It differs in using the URL without the
        /// language segment and a 10-second timeout.
        /// </summary>
        public string AccountImgSet(string Username, int FotoID, byte[] ImgArray)
        {
            try
            {
                string URL = "http://" + App.Server + ":" + App.Porta + "/$1";
                string Data = App.dataStore.ProfiloSelezionato.Key + "/" + App.dataStore.ProfiloSelezionato.Username + "/" + App.dataStore.ProfiloSelezionato.Password + "/AccountImgSet/" + Username + "/" + FotoID.ToString() + "/";
                Data = Convert.ToBase64String(Encoding.UTF8.GetBytes(Data));
                WebRequest request = WebRequest.Create(URL + "/" + Data);

                request.Method = "POST";
                request.ContentLength = ImgArray.Length;
                request.ContentType = "application/x-www-form-urlencoded";

                Stream stream = request.GetRequestStream();

                stream.Write(ImgArray, 0, ImgArray.Length);
                stream.Close();

                request.Timeout = 10000;

                // The cast holds because the URL built above always uses http.
                var objResponse = (System.Net.HttpWebResponse)request.GetResponse();
                string responseText = new StreamReader(objResponse.GetResponseStream()).ReadToEnd();
                objResponse.Close();
                return Encoding.UTF8.GetString(Convert.FromBase64String(responseText));
            }
            catch (Exception ex)
            {
            }
            return "";
        }
        /// <summary>
        /// Parses the reply as a JSON array of strings. An empty or malformed reply throws inside
        /// the try and leaves the empty list, so the result is never null.
        /// </summary>
        public List<string> StatiGet()
        {
            List<string> Stati = new List<string>();
            try
            {
                Stati = new List<string>(JsonConvert.DeserializeObject<List<string>>(Request("StatiGet/")));
            }
            catch
            {
            }
            return Stati;
        }
        /// <summary>
        /// Gives the same empty-list result as StatiGet when anything fails.
        /// </summary>
        public List<string> RegioniGet(string Stato)
        {
            List<string> Regioni = new List<string>();
            try
            {
                Regioni = new List<string>(JsonConvert.DeserializeObject<List<string>>(Request("RegioniGet/" + Stato + "/")));
            }
            catch
            {
            }
            return Regioni;
        }
        /// <summary>
        /// Gives the same empty-list result as StatiGet when anything fails.
        /// </summary>
        public List<string> ProvinceGet(string Regione)
        {
            List<string> Province = new List<string>();
            try
            {
                Province = new List<string>(JsonConvert.DeserializeObject<List<string>>(Request("ProvinceGet/" + Regione + "/")));
            }
            catch
            {
            }
            return Province;
        }
        public string AccountImgDelete(string Username)
        {
            return Request("AccountImgDelete/" + Username + "/");
        }
        public string SocialGet()
        {
            return Request("SocialGet/");
        }
        public string DataNscGet(string Username)
        {
            return Request("DataNscGet/" + Username + "/");
        }
        public string BuonoScontoAttiva(string Username, string CodiceBuonoSconto)
        {
            return Request("BuonoScontoAttiva/" + Username + "/" + CodiceBuonoSconto + "/");
        }
        public string BuoniScontoGet(string Username)
        {
            return Request("BuoniScontoGet/" + Username + "/");
        }
        public string NotificheGet(string Username, string DataInizioNotifiche)
        {
            return Request("NotificheGet/" + Username + "/" + DataInizioNotifiche + "/");
        }
        /// <summary>
        /// Goes through Request, so the selected profile's credentials come before the key passed
        /// here.
        /// </summary>
        public string RecoveryPasswordGet(string Key, string NomeNegozio, string Mail)
        {
            return Request("RecoveryPasswordGet/" + Key + "/" + NomeNegozio + "/" + Mail + "/");
        }
        /// <summary>
        /// A failed request or parse leaves the default-constructed CmpAttività as the result.
        /// </summary>
        public CmpAttività CodiceAttivitaGet(string CodiceAttivita)
        {
            CmpAttività Attività = new CmpAttività();
            try
            {
                Attività = JsonConvert.DeserializeObject<CmpAttività>(Request("CodiceAttivitaGet/" + CodiceAttivita + "/"));
            }
            catch
            {
            }
            return Attività;
        }
        public string PrenotazioneNotaSet2(CmpPrenotazioni cmpPrenotazione)
        {
            return Request("PrenotazioneNotaSet2/" + cmpPrenotazione.No + "/" + cmpPrenotazione.Or + "/" + cmpPrenotazione.Nt + "/" + cmpPrenotazione.Pa + "/");
        }
        public string PrenotazioneNotaSet3(CmpPrenotazioni cmpPrenotazione, string NotaAggiunta)
        {
            return Request("PrenotazioneNotaSet3/" + cmpPrenotazione.No + "/" + cmpPrenotazione.Or + "/" + cmpPrenotazione.Nt + "/" + cmpPrenotazione.Pa + "/" + NotaAggiunta + "/");
        }
        /// <summary>
        /// Slashes in the review text become dashes, so the text stays a single path segment and
        /// the later segments keep their positions.
        /// </summary>
        public string ConfermaRecensione(int Stelline, string Recensione, string NomeBuono, string Privata)
        {
            return Request("ConfermaRecensione/" + Stelline + "/" + Recensione.Replace("/", "-") + "/" + NomeBuono + "/" + Privata + "/");
        }
        public string ConfermaRecensione2(int Stelline, string Recensione, string NomeBuono, string Privata, string Prefisso, string Username)
        {
            return Request("ConfermaRecensione2/" + Stelline + "/" + Recensione + "/" + NomeBuono + "/" + Privata + "/" + Prefisso + "/" + Username + "/");
        }
        public string CategorieGet()
        {
            return Request("CategorieGet/");
        }
        public string FornitoriGet()
        {
            return Request("FornitoriGet/");
        }
        public string ProdottiShopGet()
        {
            return Request("ProdottiShopGet/");
        }
        /// <summary>
        /// Base64-encodes the cart text and sends it as the request body through
        /// Request_With_bufferData with a 10-second timeout. ASCII bytes are enough here because
        /// Base64 output is ASCII.
        /// </summary>
        public string CarrelloSet(string Carrello)
        {
            string Data64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(Carrello));
            return Request_With_bufferData(10000, "CarrelloSet/", Encoding.ASCII.GetBytes(Data64));
        }
        public string CarrelloGet()
        {
            return Request("CarrelloGet/");
        }
        /// <summary>
        /// Uses the same encoding and transport as CarrelloSet.
        /// </summary>
        public string ConfermaCarrello(string Carrello)
        {
            string Data64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(Carrello));
            return Request_With_bufferData(10000, "ConfermaCarrello/", Encoding.ASCII.GetBytes(Data64));
        }
        /// <summary>
        /// Both bounds are sent as ddMMyy, so their time of day is dropped.
        /// </summary>
        public string OrdiniGet(DateTime Inizio, DateTime Fine)
        {
            return Request("OrdiniGet/" + Inizio.ToString("ddMMyy") + "/" + Fine.ToString("ddMMyy") + "/");
        }
        public string OrdineDelete(int Id, string Username)
        {
            return Request("OrdineDelete/" + Id + "/" + Username + "/");
        }
        public string LastUpdateMagazzinoGet()
        {
            return Request("LastUpdateMagazzinoGet/");
        }
        public string GreenPassSend(string Nome, string Cognome)
        {
            return Request("GreenPassSend/" + Nome + "/" + Cognome + "/");
        }
        public string PosizioneGet()
        {
            return Request("PosizioneGet/");
        }
        public string StripeCartaSet(string StripeClienteId, string Card, string PaymentMethodId)
        {
            return Request("StripeCartaSet/" + StripeClienteId + "/" + Card + "/" + PaymentMethodId + "/");
        }
        /// <summary>
        /// All amounts and ids arrive as strings and are inserted exactly as given, with no
        /// formatting here.
        /// </summary>
        public string SaldaPagamento(string StripeClienteId, string StripeAccountId, string Currency, string Or, string Pa, string Pgt, string Pge, string Fee, string DescrizioneSaldo, string Pgm)
        {
            return Request("SaldaPagamento/" + StripeClienteId + "/" + StripeAccountId + "/" + Currency + "/" + Or + "/" + Pa + "/" + Pgt + "/" + Pge + "/" + Fee + "/" + DescrizioneSaldo + "/" + Pgm + "/");
        }
        public string StripeAccountSet(string StripeClienteId)
        {
            return Request("StripeAccountSet/" + StripeClienteId + "/");
        }
        public string EmailSet(string Email)
        {
            return Request("EmailSet/" + Email + "/");
        }
        /// <summary>
        /// StatoPagamento is sent as its number, and the other values are placed in the path as
        /// given.
        /// </summary>
        public string PagamentoSaldoCompleto(string StripeAccountId, string PaymentId, PagamentoStato_ StatoPagamento, string Or, string Pa, string Pgt, string Pge, string Pgm)
        {
            return Request("PagamentoSaldoCompleto/" + StripeAccountId + "/" + PaymentId + "/" + (int)StatoPagamento + "/" + Or + "/" + Pa + "/" + Pgt + "/" + Pge + "/" + Pgm + "/");
        }
        public string AmiciGet(int CodiceAmico)
        {
            return Request("AmiciGet/" + CodiceAmico + "/");
        }
        public string PresentaAmiciCondizioniGet()
        {
            return Request("PresentaAmiciCondizioniGet/");
        }
        public string CreaCodiceAmico()
        {
            return Request("CreaCodiceAmico/");
        }
        public string BloccaPrenotazione(CmpPrenotazioni Prenotazione)
        {
            return Request("BloccaPrenotazione/" + Prenotazione.Pa + "/" + Prenotazione.Or + "/" + Prenotazione.Ti);
        }
    }
}
