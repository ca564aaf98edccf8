/*
 * Shows a popup for a booking that is about to be sent, lets the user pick a calendar reminder one
 * hour, three hours or a day ahead, and then confirms the booking with the server. The constructor
 * reads the booking time, and Go hides the reminder choices that would already be past; a booking
 * less than an hour away is confirmed at once without a reminder. Each reminder button first
 * awaits ConfermaPrenotazione, which may collect a receipt email and a card payment, sends the
 * booking and shows the outcome popups. ImpostaPromemoria adds the calendar event only when that
 * call returns text beginning with OK.
 */
using DalriBex.Interface;
using Newtonsoft.Json;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalriBex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class PromemoriaPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// The booking being confirmed. Or holds its start as text in ddMMyyHHmm form, Pa is
        /// compared with operator names, and Ti indexes the service names and the cut-minute
        /// arrays.
        /// </summary>
        CmpPrenotazioni Prenotazione;
        /// <summary>
        /// Zero means an ordinary booking. Any other value is read by ImpostaPromemoria as minutes
        /// after midnight of the booking day and replaces the event time.
        /// </summary>
        int ServizioUnico = 0;
        /// <summary>
        /// Used only to build the operator photo path for the confirmation popup.
        /// </summary>
        string NomeOperatore = "";
        /// <summary>
        /// Passed unchanged to the payment page.
        /// </summary>
        bool Premio;

        /// <summary>
        /// Tells the server how the booking was paid. NessunaRichiesta is used when no payment was
        /// asked, Pagamento or Pagamento24OrePrima come from the payment page result, and
        /// PagamentoNonEffettuato is used when the user leaves payment on a RendiDisponibile day.
        /// </summary>
        public enum _TipoRichiestaStripe { NessunaRichiesta, Pagamento, Pagamento24OrePrima, PagamentoNonEffettuato };

        /// <summary>
        /// Tapping outside the page does not close it while a choice is pending; Go relaxes this
        /// for bookings less than an hour away.
        /// </summary>
        public PromemoriaPage(CmpPrenotazioni prenotazione, int servizioUnico, string nomeOperatore, bool premio)
        {
            InitializeComponent();
            FrameContainer.BackgroundColor = App.BackgroundColorGet();
            this.CloseWhenBackgroundIsClicked = false;
            Prenotazione = prenotazione;
            ServizioUnico = servizioUnico;
            NomeOperatore = nomeOperatore;

            this.CloseWhenBackgroundIsClicked = false;

            Premio = premio;


            // Go is async void, so the constructor does not wait for it, and the immediate
            // confirmation path can start while the page is still being built and shown.
            Go(MyConvert.ConvertiData(prenotazione.Or));
        }

        /// <summary>
        /// Compares the booking time with now to decide which reminders still make sense. For
        /// example, a booking at 15:00 seen at 13:30 is more than one hour away but less than
        /// three, so both the three-hour and 24-hour buttons are hidden and only the one-hour
        /// button stays.
        /// </summary>
        async void Go(DateTime Orario)
        {
            //prenotata da meno di un ora
            if (Orario.AddHours(-1) < DateTime.Now)
            {
                // No reminder can be offered, so the choice frame is hidden and the booking is
                // confirmed directly. The result is discarded and no calendar event is added.
                FrameContainer.IsVisible = false;
                this.CloseWhenBackgroundIsClicked = true;
                await ConfermaPrenotazione();
                return;
            }

            //prenotato meno di 3 ore prima
            if (Orario.AddHours(-3) < DateTime.Now)
            {
                // A three-hour reminder would fall in the past.
                _3OrePrima.IsVisible = false;
            }

            //prenotato da meno di un giorno
            if (Orario.AddHours(-24) < DateTime.Now)
            {
                // This check is independent of the three-hour test, so a booking under three hours
                // away hides both buttons.
                _24OrePrima.IsVisible = false;
            }
        }

        /// <summary>
        /// Returns the server reply, which begins with OK on success. It returns an empty string
        /// when the user cancels, the email is refused, the payment is abandoned or something
        /// throws before the server call. Callers use the OK prefix to decide whether to add the
        /// reminder.
        /// </summary>
        async Task<string> ConfermaPrenotazione()
        {
            // The worker lambda below captures and fills this value, and it is returned only after
            // that lambda finishes, because the Task.Run is awaited.
            string res = "";
            try
            {
                bool RichiestaPagamento = false;
                _TipoRichiestaStripe TipoRichiestaStripe = _TipoRichiestaStripe.Pagamento;
                string PaymentId = "";
                PagamentoStato_ PagamentoStato = PagamentoStato_.Nessuno;
                string PagamentoTotale = "";
                string PagamentoPagato = "";
                string PagamentoParziale = "";
                string PagamentoMetodoId = "";

                // DayOfWeek numbers Sunday as 0, so App.MetodoPag is indexed by weekday from
                // Sunday to Saturday. A parse failure here lands in the outer catch.
                int dayWeek = (int)DateTime.ParseExact(Prenotazione.Or, "ddMMyyHHmm", System.Globalization.CultureInfo.CurrentCulture).DayOfWeek;
                // Payment is requested only when the weekday's method is not Nessuno.
                if (App.MetodoPag[dayWeek] != MetodoPagamento_.Nessuno)
                {
                    // Hides the reminder popup while the email and payment popups are shown.
                    this.IsVisible = false;

                    //Chiedi indirizzo email per le ricevute della carta di credito
                    if (App.ReceiptEmail.Length == 0)
                    {
                        // The address is asked for only while App.ReceiptEmail is empty; after a
                        // successful save, later bookings skip this prompt.
                        RichiestaConfermaPopupPage richiesta = new RichiestaConfermaPopupPage(CmpLingua.Attenzione, CmpLingua.Imposta_un_indirizzo_mail_per_le_ricevute_di_pagamento, CmpLingua.OK, "", CmpLingua.ANNULLA, true, false, false, Xamarin.Forms.Keyboard.Email);
                        await PopupNavigation.Instance.PushAsync(richiesta, true);
                        await richiesta.PopupClosedTask;
                        if (richiesta.Result == _RES_CONFERMA_.SI)
                        {
                            //controlla che l'indirizzo abbia un formato valido
                            if (richiesta.CampoEntryResult == null || !richiesta.CampoEntryResult.Contains("@") || richiesta.CampoEntryResult.Length < 4)
                            {
                                AvvisoPopupPage pagvalidaemail = new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Indirizzo_email_non_valido, true);
                                await PopupNavigation.Instance.PushAsync(pagvalidaemail, true);
                                return "";
                            }
                            else
                            {
                                //trasferisci al server la mail per le ricevute di pagamento
                                DataReader dataReader = new DataReader();
                                // The server reply must be exactly OK for the address to be kept
                                // locally. Any other reply stops the booking with an empty result
                                // and no message.
                                res = dataReader.EmailSet(richiesta.CampoEntryResult);
                                if (res == "OK")
                                {
                                    App.ReceiptEmail = richiesta.CampoEntryResult;
                                }
                                else
                                {
                                    return "";
                                }
                            }
                        }
                        else
                        {
                            AvvisoPopupPage page = new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Operazione_annullata, true);
                            await PopupNavigation.Instance.PushAsync(page, true);
                            return "";
                        }
                    }

                    // The payment page works out the amounts and the result itself. This method
                    // waits for it to close and then copies its outcome fields.
                    DalriBex.Stripe.RichiestaPagamentoPage pagamentopage = new DalriBex.Stripe.RichiestaPagamentoPage(Prenotazione, false, Premio);
                    await PopupNavigation.Instance.PushAsync(pagamentopage, true);
                    await pagamentopage.PopupClosedTask;

                    // Set before the result is checked, but a rejected result returns before the
                    // booking is sent.
                    RichiestaPagamento = true;
                    PaymentId = pagamentopage.PaymentId;
                    PagamentoTotale = pagamentopage.PagamentoTotaleStripe.ToString();
                    PagamentoParziale = pagamentopage.PagamentoParziale.ToString();
                    PagamentoPagato = pagamentopage.PagamentoPagato.ToString();
                    PagamentoStato = pagamentopage.PagamentoStato;
                    PagamentoMetodoId = pagamentopage.PagamentoMetodoId;

                    // OK and OK24 carry on to the booking with the matching payment type. Anything
                    // else ends here unless the day allows the booking without payment.
                    switch (pagamentopage.Risultato)
                    {
                        case "OK":
                            {
                                TipoRichiestaStripe = _TipoRichiestaStripe.Pagamento;
                                break;
                            }
                        case "OK24":
                            {
                                TipoRichiestaStripe = _TipoRichiestaStripe.Pagamento24OrePrima;
                                break;
                            }
                        default:
                            {
                                // Repeats the weekday lookup on the same booking time.
                                int dayWeek2 = (int)DateTime.ParseExact(Prenotazione.Or, "ddMMyyHHmm", System.Globalization.CultureInfo.CurrentCulture).DayOfWeek;
                                // Leaving with ESCI on a RendiDisponibile day still sends the
                                // booking, marked as not paid.
                                if (App.MetodoPag[dayWeek2] == MetodoPagamento_.RendiDisponibile && pagamentopage.Risultato == "ESCI")
                                {
                                    TipoRichiestaStripe = _TipoRichiestaStripe.PagamentoNonEffettuato;
                                }
                                else
                                {
                                    // Waits 250 ms on a worker thread and then pops the top popup.
                                    // The method returns empty, so no reminder is set.
                                    await Task.Run(() =>
                                     {
                                         Task.Delay(250).Wait();
                                         ClosePopup();
                                     });
                                    return "";
                                }
                                break;
                            }
                    }
                }

                // Also hides the page on the path where no payment was asked.
                this.IsVisible = false;
                DialogPage dialog = new DialogPage(CmpLingua.Confermo + "...");
                await PopupNavigation.Instance.PushAsync(dialog, true);
                // The server call runs on a worker thread. Awaiting it keeps the method from
                // returning until the reply and the popups that follow it are handled.
                await Task.Run(async () =>
                {
                    try
                    {
                        DataReader dataReader = new DataReader();
                        if (RichiestaPagamento)
                        {
                            // Sends the Stripe account id together with every payment field copied
                            // from the payment page.
                            res = dataReader.PrenotazioneAdd(Prenotazione, TipoRichiestaStripe, App.StripeAccountId, PaymentId, PagamentoStato, PagamentoTotale, PagamentoPagato, PagamentoParziale, PagamentoMetodoId);
                        }
                        else
                        {
                            // No payment was requested, so all payment fields are sent empty.
                            res = dataReader.PrenotazioneAdd(Prenotazione, _TipoRichiestaStripe.NessunaRichiesta, "", "", PagamentoStato_.Nessuno, "", "", "", ""); ;
                        }

                        if (res.StartsWith("OK"))
                        {
                            // The reply is OK followed by JSON; the two-character prefix is cut
                            // off and the rest is deserialized into App.cmpImpFidelity.
                            App.cmpImpFidelity = JsonConvert.DeserializeObject<CmpImpFidelity>(res.Substring(2));
                            App.update.CountUpdate = 50; //forza aggiornamento di App.update
                            await dialog.ClosePopup();
                            string ImgPath = MyConvert.ConvertiNomeOperatoreToFotoPath(NomeOperatore);
                            ConfermaPopupPage confermapage = new ConfermaPopupPage(CmpLingua.Confermato, CmpLingua.La_tua_prenotazione_è_stata_accettata, ImgPath, 3000);
                            await PopupNavigation.Instance.PushAsync(confermapage, true);
                            // After one second the main tab switches to the booking list; the tab
                            // change is dispatched to the main thread.
                            await Task.Run(() =>
                            {
                                Task.Delay(1000).Wait();
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    App.mainTabbedPage.SwitchToTabElencoPrenotazioni();
                                });
                            });
                            // Only on iOS, three seconds later, the platform review service is
                            // asked to request a review.
                            if (Device.RuntimePlatform == Device.iOS) //su android è troppo intrusivo, lo dice Google Async
                            {
                                await Task.Run(() =>
                                {
                                    Task.Delay(3000).Wait();
                                    IRequestReviewServices iRequestReviewServices = DependencyService.Get<IRequestReviewServices>();
                                    iRequestReviewServices.RichiestaRecensione();
                                });
                            }
                        }
                        else
                        {
                            // On a refusal, res carries the server's text, which the rejection
                            // popup shows; an empty reply is replaced by a generic retry message.
                            await dialog.ClosePopup();
                            if (res == "")
                                res = CmpLingua.Errore_prego_riprovare;

                            PrenotazioneRifiutataPage prenotazionerifiutatapage = new PrenotazioneRifiutataPage(res, true);
                            await PopupNavigation.Instance.PushAsync(prenotazionerifiutatapage, true);
                            // Waiting here keeps the Task.Run, and so the caller, pending until
                            // the user dismisses the rejection.
                            await prenotazionerifiutatapage.PopupClosedTask;
                        }
                    }
                    catch (Exception)
                    {
                        // The progress dialog is closed before any further popup is shown.
                        await dialog.ClosePopup();
                        // This catch runs on the worker thread, so the rejection popup is pushed
                        // on the main thread. res keeps any server text already received; one
                        // beginning with OK means the booking was accepted, so it is confirmed.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            if (res.StartsWith("OK"))
                            {
                                await PopupNavigation.Instance.PushAsync(new ConfermaPopupPage(CmpLingua.Confermato, CmpLingua.La_tua_prenotazione_è_stata_accettata, "", 3000), true);
                                return;
                            }
                            if (res == "")
                                res = CmpLingua.Errore_prego_riprovare;

                            PrenotazioneRifiutataPage prenotazionerifiutatapage = new PrenotazioneRifiutataPage(res, true);
                            await PopupNavigation.Instance.PushAsync(prenotazionerifiutatapage, true);
                            await prenotazionerifiutatapage.PopupClosedTask;
                        });
                    }
                });

            }
            catch (Exception)
            {
                // This catches failures before the server call, such as date parsing or the
                // payment popups. No booking was sent, so res is returned empty even if the
                // receipt mail was saved.
                res = "";
                // This popup is awaited until it closes, so the method returns only after the user
                // dismisses it.
                AvvisoPopupPage page = new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Operazione_annullata, false);
                await PopupNavigation.Instance.PushAsync(page, true);
                await page.PopupClosedTask;
            }

            // Any text that does not begin with OK makes the reminder handlers skip the calendar.
            return res;
        }

        /// <summary>
        /// Adds the booking to the device calendar through the ICalendario service. MinutiPrima and
        /// _24h are passed through unchanged. Every exception is swallowed, so a failure here does
        /// not reach the caller, and the booking has already been confirmed by then.
        /// </summary>
        void ImpostaPromemoria(int MinutiPrima, bool _24h)
        {
            try
            {
                // Used when no operator's Nome matches Prenotazione.Pa.
                int MinutiTaglio = 1;


                //recupera i minuti di taglio dell'operatore

                for (int i = 0; i < App.update.Operatori.Count(); i++)
                {
                    if (Prenotazione.Pa == App.update.Operatori[i].Nome)
                    {
                        // The cut minutes come from the matching operator's array at the booking's
                        // service index.
                        MinutiTaglio = App.update.Operatori[i].MinutiTaglioArr[Prenotazione.Ti];
                        break;
                    }
                }


                DateTime dateTime = MyConvert.ConvertiData(Prenotazione.Or);
                string sNomeServizio = App.update.CmpServizi.Nome[Prenotazione.Ti];
                string Intestazione, InfoOperatore;


                // Example for the else branch: with ServizioUnico 570, the event is set at 09:30
                // on the booking day whatever time Or held, and the header is left empty.
                if (ServizioUnico == 0)
                {
                    Intestazione = CmpLingua.Prenotazione_di + " " + dateTime.ToString("dddd d/MM HH:mm");
                    InfoOperatore = CmpLingua.Con + " " + Prenotazione.Pa;
                }
                else
                {
                    Intestazione = "";
                    InfoOperatore = Prenotazione.Pa;
                    dateTime = dateTime.Date.AddMinutes(ServizioUnico);
                }


                // The app package name chooses a fallback title when no shop name is available.
                string bundle = DependencyService.Get<IAppVersionAndBuild>().GetPackageName();
                // If reading the selected profile's shop fails, Title keeps its current value.
                try
                {
                    Title = App.dataStore.ProfiloSelezionato.Negozio;
                }
                catch (Exception)
                { }

                // Several package names map to the same word, and any unknown package gets
                // Attività.
                if (Title == null || Title.Length == 0)
                {
                    if (bundle == "com.zenrevio.dalribex")
                    {
                        Title = CmpLingua.Barbiere;
                    }
                    else if (bundle == "com.zenrevio.barbier")
                    {
                        Title = CmpLingua.Barbiere;
                    }
                    else if (bundle == "com.zenrevio.carwashapp")
                    {
                        Title = CmpLingua.Lavaggio;
                    }
                    else if (bundle == "com.zenrevio.fisioapp")
                    {
                        Title = CmpLingua.Attività;
                    }
                    else if (bundle == "com.zenrevio.beautyapp")
                    {
                        Title = CmpLingua.Salone;
                    }
                    else if (bundle == "com.zenrevio.fitnesstime")
                    {
                        Title = CmpLingua.Attività;
                    }
                    else if (bundle == "com.zenrevio.servicetime")
                    {
                        Title = CmpLingua.Attività;
                    }
                    else
                    {
                        Title = CmpLingua.Attività;
                    }
                }
                // The operator from Pa is always appended in brackets after the title.
                Title = Title + " (" + Prenotazione.Pa + ")";

                // The description joins the header, service name and operator info with spaces, so
                // in the ServizioUnico case it begins with a space.
                string s = DependencyService.Get<ICalendario>().AggiungiEvento(Title, Intestazione + " " + sNomeServizio + " " + InfoOperatore, dateTime, MinutiPrima, MinutiTaglio, _24h);

                // Any reply other than OK is reported as a calendar access problem; the alert is
                // not awaited.
                if (s != "OK")
                {
                    DisplayAlert(CmpLingua.Attenzione, CmpLingua.Problemi_di_accesso_al_calendario, CmpLingua.Ok);
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// The three buttons differ only in the arguments given to ImpostaPromemoria after a
        /// confirmed booking.
        /// </summary>
        async void On1OraPrima(object sender, EventArgs e)
        {
            string s = await ConfermaPrenotazione();
            if (s.StartsWith("OK"))
            {
                // Sets the reminder 60 minutes ahead.
                ImpostaPromemoria(60, false);
            }
        }

        async void On3OrePrima(object sender, EventArgs e)
        {
            string s = await ConfermaPrenotazione();
            if (s.StartsWith("OK"))
            {
                // Sets the reminder 180 minutes ahead.
                ImpostaPromemoria(180, false);
            }

        }

        async void On24OrePrima(object sender, EventArgs e)
        {
            string s = await ConfermaPrenotazione();
            if (s.StartsWith("OK"))
            {
                // The day-ahead choice passes 120 minutes with _24h set; the calendar service
                // decides how the two combine.
                ImpostaPromemoria(120, true);
            }
        }


        /// <summary>
        /// Pops whichever popup is on top of the global popup stack.
        /// </summary>
        async void ClosePopup()
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }



    }

}
