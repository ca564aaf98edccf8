/*
 * Shows a popup that asks the user to pay for a booking and then authorizes the charge through the
 * Stripe API. Which pay buttons and texts appear depends on the weekday's payment mode in
 * App.MetodoPag, the reward flag and whether only the balance is due. The constructor works out
 * the full, discounted and deposit amounts in cents, and VerificaMail makes sure a receipt email
 * exists before anything else. Each pay button shows the cancellation terms for confirmation,
 * records PagamentoStato and PagamentoPagato, and hands over to PagagamentoGo, which asks how to
 * pay and then either saves the payment method for a later charge or calls ConfermaPagamento to
 * create a manually captured payment intent. The caller awaits PopupClosedTask and then reads
 * Risultato, PaymentId, PagamentoMetodoId and the amount fields.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DalriBex.Interface;

using System.Globalization;
using Rg.Plugins.Popup.Extensions;
using DalriBex.Pages;
using static DalriBex.Pages.RichiestaConfermaPopupPage;
using static DalriBex.Pages.RichiestaConfermaPagamentoPopupPage;
using Stripe;

namespace DalriBex.Stripe
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RichiestaPagamentoPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Created anew each time the page appears and completed when it disappears.
        /// </summary>
        TaskCompletionSource<bool> taskCompletionSource;

        /// <summary>
        /// Callers await this and then read the result fields; the source stays null until
        /// OnAppearing has run, so this is only usable after the page has been shown.
        /// </summary>
        public Task PopupClosedTask => taskCompletionSource.Task;
        /// <summary>
        /// Full amount after any discount, in cents despite the double type: a price of 40.00 with
        /// no discount gives 4000. It is used by the full-payment and consent buttons and as the
        /// base for the fee.
        /// </summary>
        public double PagamentoTotaleStripe = 0;
        /// <summary>
        /// Same total in currency units, e.g. 40.0; it is the base for the deposit and is passed on
        /// as Prezzo into the payment metadata.
        /// </summary>
        double PagamentoTotale = 0;
        /// <summary>
        /// Deposit in cents, set only by the constructor branches that show AccontoStackLayout; it
        /// stays 0 otherwise and is reset to 0 on exit.
        /// </summary>
        public double PagamentoParziale = 0;
        /// <summary>
        /// Amount in cents the user agreed to, set as soon as a pay button is confirmed, before any
        /// payment has gone through.
        /// </summary>
        public double PagamentoPagato = 0;
        /// <summary>
        /// Set by each button before PagagamentoGo runs and read there: AttesaSaldo24OrePrima means
        /// only save the payment method, any other state means charge now.
        /// </summary>
        public PagamentoStato_ PagamentoStato;
        CmpPrenotazioni Prenotazione;
        /// <summary>
        /// Starts as the full list price in cents and is overwritten with the deposit in cents by
        /// every deposit branch; it feeds PagamentoTotaleStripe only when there is no discount.
        /// </summary>
        long DaPagare = 0;
        CmpServiziFoto Servizio;
        /// <summary>
        /// True when only the balance is due: then only the full-payment button is shown and the
        /// weekday mode is not used for buttons or title.
        /// </summary>
        bool SoloSaldo=false;
        DateTime Orario;
        /// <summary>
        /// Day of week of the booking, 0 for Sunday to 6 for Saturday, used as the index into
        /// App.MetodoPag, so each weekday has its own payment mode.
        /// </summary>
        int giorno;
        /// <summary>
        /// When true, the modes that would offer full payment show the deposit button instead, and
        /// OnAppearing shows a notice first.
        /// </summary>
        bool Premio = false;

        /// <summary>
        /// "ER" after construction, "ESCI" when the user leaves, "OK" when a payment intent waits
        /// for capture, "OK24" when only the payment method was kept for a later charge.
        /// </summary>
        public string Risultato = "";
        /// <summary>
        /// Id of the payment intent on "OK"; empty on "OK24".
        /// </summary>
        public string PaymentId = "";
        /// <summary>
        /// Payment method that was charged or saved; filled on both "OK" and "OK24".
        /// </summary>
        public string PagamentoMetodoId = "";

        public RichiestaPagamentoPage(CmpPrenotazioni prenotazione, bool soloSaldo, bool premio)
        {
            // Must run first, as the lines below use the named XAML elements.
            InitializeComponent();

            SoloSaldo = soloSaldo;
            // The popup can only be closed through its buttons or by the payment flow.
            CloseWhenBackgroundIsClicked = false;
            FrameContainer.BackgroundColor = App.BackgroundColorGet();
            // Main.WarningFrame is the frame that ConfermaPagamento and the STRIPE_MOBILE_PAY
            // handlers make visible again after each nested popup; pointing it at this inner block
            // ties those calls to this page.
            Main.WarningFrame = BloccoInternoStackLayout;
            Prenotazione = prenotazione;
            // FindLast takes the last service whose ID equals the booking's Ti; Servizio must be
            // found, as its Prezzo and Nome are used throughout.
            Servizio = App.update.ElencoServiziFoto.FindLast(x => x.ID == prenotazione.Ti);
            // Price in cents; rounding before the cast keeps a product that lands just under a
            // whole number, as binary doubles can give, from losing a cent.
            DaPagare = (long)Math.Round(Servizio.Prezzo * 100);
            TotaleLabel.Text = App.Valuta + String.Format("{0:0.00}", Servizio.Prezzo);
            // The booking time is stored as ten digits: day, month, two-digit year, hour and
            // minute.
            Orario = DateTime.ParseExact(prenotazione.Or, "ddMMyyHHmm", CultureInfo.CurrentCulture);
            giorno = (int)Orario.DayOfWeek;
            // All four buttons start hidden and the branches below turn on the allowed ones; more
            // than one can end up visible, e.g. ObbligaParziale_e_Totale without a reward shows
            // both full and deposit.
            PagaTotaleButton.IsVisible = false;
            PagaParzialeButton.IsVisible = false;
            PagaParziale24OrePrimaButton.IsVisible = false;
            AcconsentiButton.IsVisible = false;

            Premio = premio;
            // With only the balance due, full payment is the sole choice.
            if (SoloSaldo)
            {
                PagaTotaleButton.IsVisible = true;
            }
            else
            {
                // These modes offer paying everything now; with a reward the deposit replaces it.
                if (App.MetodoPag[giorno] == MetodoPagamento_.RendiDisponibile || App.MetodoPag[giorno] == MetodoPagamento_.ObbligaParziale_e_Totale || App.MetodoPag[giorno] == MetodoPagamento_.ObbligaTotale || App.MetodoPag[giorno] == MetodoPagamento_.ObbligaParziale_e_Restante24orePrima)
                {
                    if (Premio)
                    {
                        PagaParzialeButton.IsVisible = true;
                    }
                    else
                    {
                        PagaTotaleButton.IsVisible = true;
                    }
                }
                // The deposit is offered in these two modes whether or not there is a reward.
                if (App.MetodoPag[giorno] == MetodoPagamento_.ObbligaParziale || App.MetodoPag[giorno] == MetodoPagamento_.ObbligaParziale_e_Totale)
                {
                    PagaParzialeButton.IsVisible = true;
                }
                // Inside 24 hours the balance can no longer be charged later, so the page falls
                // back to paying now (full, or deposit with a reward); further out the
                // deposit-with-balance-later button appears.
                if (App.MetodoPag[giorno] == MetodoPagamento_.ObbligaParziale_e_Restante24orePrima)
                {
                    if (Orario < DateTime.Now.AddHours(24))
                    {
                        if (Premio)
                        {
                            PagaParzialeButton.IsVisible = true;
                        }
                        else
                        {
                            PagaTotaleButton.IsVisible = true;
                        }
                    }
                    else
                    {
                        PagaParziale24OrePrimaButton.IsVisible = true;
                    }
                }
                // Same split for the charge-later mode: within 24 hours pay now; further out,
                // without a reward, the user only consents to a later charge of the full amount.
                if(App.MetodoPag[giorno] == MetodoPagamento_.AddebitaPagamento24orePrima)
                {
                    if (Orario < DateTime.Now.AddHours(24))
                    {
                        if (Premio)
                        {
                            PagaParzialeButton.IsVisible = true;
                        }
                        else
                        {
                            PagaTotaleButton.IsVisible = true;
                        }
                    }
                    else
                    {
                        //se ha premio visualizza pagamento parziale altrimenti obbligo di pagamento anticipato presente a largo spettro
                        if (Premio)
                        {
                            PagaParzialeButton.IsVisible = true;
                        }
                        else
                        {
                            AcconsentiButton.IsVisible = true;
                        }
                    }
                }
            }
            // Starts as the list price in currency units and is replaced by the discounted total
            // below.
            PagamentoTotale = Servizio.Prezzo;
            //se c'è sconto mostra il totale a pagare e attiva il richiedi pagamento
            if (App.Sconto.Length > 0)
            {
                // Percentage discount: the last two characters are dropped and the rest parsed as
                // a whole number. With 10 left and a price of 40.00, the total becomes 36.00 and
                // PagamentoTotaleStripe 3600.
                if (App.Sconto.Contains("%"))
                {
                    double sconto = Convert.ToInt16(App.Sconto.Substring(0, App.Sconto.Length - 2));
                    double totaleScontato = Servizio.Prezzo - (Servizio.Prezzo * sconto / 100);
                    TotaleScontatoLabel.Text = App.Valuta + String.Format("{0:0.00}", totaleScontato);
                    PagamentoTotaleStripe = (long)Math.Round(totaleScontato * 100);
                    PagamentoTotale = totaleScontato;
                }
                else
                {
                    // Fixed discount: after the last two characters are dropped, a dot becomes a
                    // comma and the value is parsed with Italian culture, so "5.50" and "5,50"
                    // both read as 5.5. A price of 40.00 then becomes 34.50, or 3450 cents.
                    double sconto = Convert.ToDouble(App.Sconto.Substring(0, App.Sconto.Length - 2).Replace(".", ","), CultureInfo.GetCultureInfo("it-IT"));
                    double totaleScontato = Servizio.Prezzo - sconto;
                    TotaleScontatoLabel.Text = App.Valuta + String.Format("{0:0.00}", totaleScontato);
                    PagamentoTotaleStripe = (long)Math.Round(totaleScontato * 100);
                    PagamentoTotale = totaleScontato;
                }

                // Shown only when a discount applies; the list price stays in TotaleLabel.
                TotaleScontatoStackLayout.IsVisible = true;
            }
            else
            {
                // With no discount the full list price in cents is charged.
                PagamentoTotaleStripe = DaPagare;
                //totale scontato resta nascosto
                TotaleScontatoStackLayout.IsVisible = false;
            }

            // Title, deposit panel and exit text follow the same mode rules as the buttons. In
            // every deposit branch the deposit is AccontoRichiesto percent of the discounted
            // total: 36.00 at 30 percent gives 10.80, so DaPagare and PagamentoParziale become
            // 1080.
            if (SoloSaldo)
            {
                Titolo.Text = CmpLingua.Vuoi_effettuare_ora_il_pagamento;
                AccontoStackLayout.IsVisible = false;
                // The exit button reads as a postponement where payment is optional and as a
                // cancel where it is required.
                EsciButton.Text = CmpLingua.NON_ORA;
            }
            else if (App.MetodoPag[giorno] == MetodoPagamento_.RendiDisponibile)
            {
                // With the reward, a deposit is required even in this optional mode.
                if (Premio)
                {
                    Titolo.Text = CmpLingua.E_richiesto_il_pagamento_del + " " + App.AccontoRichiesto.ToString() + "%";
                    AccontoStackLayout.IsVisible = true;
                    // The label uses the unrounded deposit in currency units, while DaPagare keeps
                    // the rounded cents.
                    double acconto = PagamentoTotale * App.AccontoRichiesto / 100;
                    DaPagare = (long)Math.Round(acconto * 100);
                    PagamentoParziale = DaPagare;
                    Parziale.Text = App.Valuta + String.Format("{0:0.00}", acconto);
                    EsciButton.Text = CmpLingua.ANNULLA;
                }
                else
                {
                    Titolo.Text = CmpLingua.Vuoi_effettuare_ora_il_pagamento;
                    AccontoStackLayout.IsVisible = false;
                    EsciButton.Text = CmpLingua.NON_ORA;
                }
            }
            else if (App.MetodoPag[giorno] == MetodoPagamento_.ObbligaParziale || App.MetodoPag[giorno] == MetodoPagamento_.ObbligaParziale_e_Totale)
            {
                Titolo.Text = CmpLingua.E_richiesto_il_pagamento_del + " " + App.AccontoRichiesto.ToString() + "%";
                AccontoStackLayout.IsVisible = true;
                double acconto = PagamentoTotale * App.AccontoRichiesto / 100;
                DaPagare = (long)Math.Round(acconto * 100);
                PagamentoParziale = DaPagare;
                Parziale.Text = App.Valuta + String.Format("{0:0.00}", acconto);
                EsciButton.Text = CmpLingua.ANNULLA;
            }
            else if (App.MetodoPag[giorno] == MetodoPagamento_.ObbligaParziale_e_Restante24orePrima)
            {
                // As for the buttons: within 24 hours the whole amount, unless the reward pays
                // the deposit.
                if (Orario < DateTime.Now.AddHours(24) && !Premio)
                {
                    // Full amount now, with no deposit panel.
                    Titolo.Text=CmpLingua.E_richiesto_il_pagamento;
                    AccontoStackLayout.IsVisible = false;
                    EsciButton.Text = CmpLingua.ANNULLA;
                }
                else
                {
                    // Deposit now, plus a notice that the balance is charged 24 hours before the
                    // service.
                    Titolo.Text = CmpLingua.E_richiesto_il_pagamento_del + " " + App.AccontoRichiesto.ToString() + "%";
                    Informazioni.IsVisible = true;
                    Informazioni.Text = CmpLingua.Il_saldo_verrà_addebitato_24_ore_prima_del_servizio;
                    AccontoStackLayout.IsVisible = true;
                    double acconto = PagamentoTotale * App.AccontoRichiesto / 100;
                    DaPagare = (long)Math.Round(acconto * 100);
                    PagamentoParziale = DaPagare;
                    Parziale.Text = App.Valuta + String.Format("{0:0.00}", acconto);
                    EsciButton.Text = CmpLingua.ANNULLA;
                }
            }
            else if (App.MetodoPag[giorno] == MetodoPagamento_.ObbligaTotale)
            {
                // With a reward this pay-everything mode asks only for the deposit.
                if (Premio)
                {
                    Titolo.Text = CmpLingua.E_richiesto_il_pagamento_del + " " + App.AccontoRichiesto.ToString() + "%";
                    AccontoStackLayout.IsVisible = true;
                    double acconto = PagamentoTotale * App.AccontoRichiesto / 100;
                    DaPagare = (long)Math.Round(acconto * 100);
                    PagamentoParziale = DaPagare;
                    Parziale.Text = App.Valuta + String.Format("{0:0.00}", acconto);
                    EsciButton.Text = CmpLingua.ANNULLA;
                }
                else
                {
                    Titolo.Text = CmpLingua.E_richiesto_il_pagamento;
                    AccontoStackLayout.IsVisible = false;
                    EsciButton.Text = CmpLingua.ANNULLA;
                }
            }
            else if (App.MetodoPag[giorno] == MetodoPagamento_.AddebitaPagamento24orePrima)
            {
                // The reward turns this mode into a deposit request as well.
                if (Premio)
                {
                    Titolo.Text = CmpLingua.E_richiesto_il_pagamento_del + " " + App.AccontoRichiesto.ToString() + "%";
                    AccontoStackLayout.IsVisible = true;
                    double acconto = PagamentoTotale * App.AccontoRichiesto / 100;
                    DaPagare = (long)Math.Round(acconto * 100);
                    PagamentoParziale = DaPagare;
                    Parziale.Text = App.Valuta + String.Format("{0:0.00}", acconto);
                    EsciButton.Text = CmpLingua.ANNULLA;
                }
                else
                {
                    // Within 24 hours the full amount is due now; further out only the notice of
                    // the later charge is shown, and the title keeps its XAML text.
                    if (Orario < DateTime.Now.AddHours(24))
                    {
                        Titolo.Text = CmpLingua.E_richiesto_il_pagamento;
                        AccontoStackLayout.IsVisible = false;
                        EsciButton.Text = CmpLingua.ANNULLA;
                    }
                    else
                    {
                        Informazioni.IsVisible = true;
                        Informazioni.Text = CmpLingua.L_importo_verrà_addebitato_24_ore_prima_del_servizio;
                        AccontoStackLayout.IsVisible = false;
                        EsciButton.Text = CmpLingua.ANNULLA;
                    }
                }
            }

            // Stays "ER" unless a button or the payment flow sets another value before the popup
            // closes.
            Risultato = "ER";
            // Starts the receipt-email check; the constructor does not wait for it, and if the
            // user cancels there, the check closes this popup.
            VerificaMail(false);

            // Lets other parts of the app show or hide the inner block through MessagingCenter;
            // the change is posted to the main thread because the sender may be on any thread.
            MessagingCenter.Subscribe<Xamarin.Forms.Application, bool>(this, "RichiestaPagamentoBoxVisibile", async (s, stato) =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    BloccoInternoStackLayout.IsVisible = stato;
                });
            });
            // Same for the whole page, which this class's payment steps also set back to visible.
            MessagingCenter.Subscribe<Xamarin.Forms.Application, bool>(this, "RichiestaPagamentoVisibile", async (s, stato) =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    this.IsVisible = stato;
                });
            });


        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // A fresh source for each appearance, since a completed TaskCompletionSource cannot be
            // completed again.
            taskCompletionSource = new TaskCompletionSource<bool>();

            // The reward notice is pushed over this popup once it is shown.
            if (Premio == true)
            {
                AvvisoPopupPage richiesta= new AvvisoPopupPage(CmpLingua.Complimenti_hai_rggiunto_il_premio, CmpLingua.potrai_pagare_un_acconto_il_saldo_dovrai_effettuarlo_presso_l_attività_il_giorno_del_servizio, false);
                await PopupNavigation.Instance.PushAsync(richiesta, true);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Completes PopupClosedTask; callers read the results right after this, so every
            // result field must be set before the popup is popped.
            taskCompletionSource.SetResult(true);
        }

        /// <summary>
        /// Returns "OK" once a receipt email exists, otherwise "" or a failed save reply. With
        /// forza false, an address already in App.ReceiptEmail is accepted at once; with forza true
        /// the user is asked again, as happens after the payment API rejects the email.
        /// </summary>
        private async Task<string> VerificaMail(bool forza)
        {
            string res = "";

            try
            {
                // Repeats the prompt until a valid address is saved or the user cancels.
                while (true)
                {
                    if (forza==false && App.ReceiptEmail.Length > 0)
                    {
                        res = "OK";
                        return res;
                    }

                    // The page and its inner block are shown again so the prompt has a visible
                    // page beneath it.
                    BloccoInternoStackLayout.IsVisible = true;
                    this.IsVisible = true;
                    RichiestaConfermaPopupPage richiesta = new RichiestaConfermaPopupPage(CmpLingua.Attenzione, CmpLingua.Imposta_un_indirizzo_mail_per_le_ricevute_di_pagamento, CmpLingua.OK, "", CmpLingua.ANNULLA, true, false, false, Keyboard.Email);
                    await PopupNavigation.Instance.PushAsync(richiesta, true);
                    await richiesta.PopupClosedTask;
                    if (richiesta.Result == _RES_CONFERMA_.SI)
                    {
                        // Only a minimal check: non-null, contains '@' and at least four
                        // characters, so "a@b." passes. After the warning the loop asks again.
                        if (richiesta.CampoEntryResult == null || !richiesta.CampoEntryResult.Contains("@") || richiesta.CampoEntryResult.Length < 4)
                        {
                            AvvisoPopupPage avvisoEmailNonValida = new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Indirizzo_email_non_valido, true);
                            await PopupNavigation.Instance.PushAsync(avvisoEmailNonValida, true);
                        }
                        else
                        {
                            // The address is saved through DataReader first and copied into
                            // App.ReceiptEmail only when the reply is "OK"; any other reply
                            // repeats the prompt.
                            DataReader defReader = new DataReader();
                            res = defReader.EmailSet(richiesta.CampoEntryResult);
                            if (res == "OK")
                            {
                                App.ReceiptEmail = richiesta.CampoEntryResult;
                                return res;
                            }
                        }
                    }
                    else
                    {
                        // Cancelling also closes this popup, so no payment can start without an
                        // email.
                        AvvisoPopupPage avvisoAnnullata = new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Operazione_annullata, true);
                        await PopupNavigation.Instance.PushAsync(avvisoAnnullata, true);
                        ClosePop();
                        return res;
                    }
                }
            }
            catch (Exception ex)
            {

            }
            // Reached only when an exception left the loop; res then holds whatever was set before
            // it.
            return res;
        }

        private async void ClosePop()
        {

            // Pops the topmost popup, which is this page only when nothing else is stacked on it.
            await PopupNavigation.Instance.PopAsync();
        }

        /// <summary>
        /// Clears the amounts and state so the caller sees nothing paid, then closes.
        /// </summary>
        private void EsciButton_Clicked(object sender, EventArgs e)
        {
            PagamentoParziale = 0;
            PagamentoPagato = 0;
            PagamentoStato = PagamentoStato_.NonAncoraPagato;
            Risultato = "ESCI";
            ClosePop();
        }
        private async void PagaTotaleButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                //mostra dialog
                string spese = "";
                // Builds the cancellation terms shown under the amount, chosen by the weekday's
                // mode.
                if (SoloSaldo)
                {
                    spese = "";
                }
                else if (App.MetodoPag[giorno] == MetodoPagamento_.RendiDisponibile)
                {
                    // Shown as the maximum charge on a refund. Traced for 3600 cents: 36 × 2.9 /
                    // 100 + 0.25 gives 1.294, shown as 1.29.
                    double speseStripe = ((PagamentoTotaleStripe / 100) * 2.9) / 100 + 0.25;
                    spese = CmpLingua.Con_la_cancellazione_ti_verrà_rimborsato_il_totale_meno_le_spese_di_gestione_fino_ad_un_massimo_di + " " + App.Valuta + String.Format("{0:0.00}", speseStripe);
                }
                else if (App.MetodoPag[giorno] == MetodoPagamento_.ObbligaParziale)
                {
                    spese = CmpLingua.Con_la_cancellazione_non_è_previsto_il_rimborso_dell_acconto;
                }
                else if (App.MetodoPag[giorno] == MetodoPagamento_.ObbligaParziale_e_Totale)
                {
                    spese = CmpLingua.Con_la_cancellazione_del_servizio_ti_verrà_rimborsata_la_differenza_tra_acconto_e_totale;
                }
                else if (App.MetodoPag[giorno] == MetodoPagamento_.ObbligaParziale_e_Restante24orePrima)
                {
                    // More than 1440 minutes, i.e. 24 hours, before the service the terms say the
                    // balance is charged later; closer than that, nothing is refunded.
                    if ((Orario - DateTime.Now).TotalMinutes > 1440)
                    {
                        spese = CmpLingua.Con_la_cancellazione_non_è_previsto_il_rimborso_dell_acconto_24_ore_prima_del_servizio_ti_verrà_addebitato_il_saldo;
                    }
                    else
                    {
                        spese = CmpLingua.Con_la_cancellazione_non_è_previsto_alcun_rimborso;
                    }
                }
                else if (App.MetodoPag[giorno] == MetodoPagamento_.ObbligaTotale)
                {
                    spese = CmpLingua.Con_la_cancellazione_non_è_previsto_alcun_rimborso;
                }
                else if (App.MetodoPag[giorno] == MetodoPagamento_.AddebitaPagamento24orePrima)
                {
                    if ((Orario - DateTime.Now).TotalMinutes > 1440)
                    {
                        spese = CmpLingua.E_possibile_la_cancellazione_senza_costi_fino_a_24_ore_prima_del_servizio_successivamente_ti_verrà_addebitato_il_saldo;
                    }
                    else
                    {
                        spese = CmpLingua.Con_la_cancellazione_non_è_previsto_alcun_rimborso;
                    }
                }
                // The amount goes through decimal to currency units, so 3600 shows as 36.00.
                RichiestaConfermaPagamentoPopupPage richiesta = new RichiestaConfermaPagamentoPopupPage(CmpLingua.Procedi_al_pagamento_di + "\r\n" + App.Valuta + String.Format("{0:0.00}", (decimal)PagamentoTotaleStripe / 100), spese, CmpLingua.PAGA, CmpLingua.ANNULLA);

                await PopupNavigation.Instance.PushAsync(richiesta, true);
                await richiesta.PopupClosedTask;
                // PagamentoPagato and PagamentoStato are set before PagagamentoGo, which reads
                // PagamentoStato to choose between charging now and saving the card.
                if (richiesta.Result == _RES_CONFERMA_CONFERMA_PAGAMENTO_.SI)
                {
                    PagamentoPagato = PagamentoTotaleStripe;
                    PagamentoStato = PagamentoStato_.Pagato;
                    PagagamentoGo(false, PagamentoTotaleStripe, PagamentoTotale);
                }
                else
                {
                    // Only an explicit NO closes the popup after a short delay; any other result
                    // leaves it open for another choice.
                    if (richiesta.Result == _RES_CONFERMA_CONFERMA_PAGAMENTO_.NO)
                    {
                        await Task.Run(async () =>
                         {
                             await Task.Delay(100);
                             ClosePop();
                         });
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Same flow for the deposit: terms by mode, confirmation, then PagagamentoGo with
        /// PagamentoParziale marked as a deposit.
        /// </summary>
        private async void PagaParzialeButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                //mostra dialog
                string spese = "";
                if (App.MetodoPag[giorno] == MetodoPagamento_.RendiDisponibile)
                {
                    // For a deposit of 1080 cents: 10.8 × 2.9 / 100 + 0.25 gives about 0.56.
                    double speseStripe = ((PagamentoParziale / 100) * 2.9) / 100;
                    speseStripe = speseStripe + 0.25;
                    spese = CmpLingua.Con_la_cancellazione_ti_verrà_rimborsato_il_totale_meno_le_spese_di_gestione_fino_ad_un_massimo_di + " " + App.Valuta + String.Format("{0:0.00}", speseStripe) + " " + CmpLingua.di_spese_di_gestione;
                }
                else if (App.MetodoPag[giorno] == MetodoPagamento_.ObbligaParziale)
                {
                    spese = CmpLingua.Con_la_cancellazione_non_è_previsto_il_rimborso_dell_acconto;
                }
                else if (App.MetodoPag[giorno] == MetodoPagamento_.ObbligaParziale_e_Totale)
                {
                    spese = CmpLingua.Con_la_cancellazione_non_è_previsto_il_rimborso_dell_acconto;
                }
                else if (App.MetodoPag[giorno] == MetodoPagamento_.ObbligaParziale_e_Restante24orePrima)
                {
                    spese = CmpLingua.Con_la_cancellazione_non_è_previsto_il_rimborso_dell_acconto_24_ore_prima_del_servizio_ti_verrà_addebitato_il_saldo;
                }
                else if (App.MetodoPag[giorno] == MetodoPagamento_.ObbligaTotale)
                {
                    spese = CmpLingua.Con_la_cancellazione_non_è_previsto_alcun_rimborso;
                }
                else if (App.MetodoPag[giorno] == MetodoPagamento_.AddebitaPagamento24orePrima)
                {
                    spese = CmpLingua.E_possibile_la_cancellazione_senza_costi_fino_a_24_ore_prima_del_servizio_successivamente_ti_verrà_addebitato_il_saldo;
                }

                // PagamentoParziale is a double, so the division keeps the cents: 1080 shows as
                // 10.80.
                RichiestaConfermaPagamentoPopupPage richiesta = new RichiestaConfermaPagamentoPopupPage(CmpLingua.Procedi_al_pagamento_di + "\r\n" + App.Valuta + String.Format("{0:0.00}", PagamentoParziale / 100), spese, CmpLingua.PAGA, CmpLingua.ANNULLA);

                await PopupNavigation.Instance.PushAsync(richiesta, true);
                await richiesta.PopupClosedTask;
                if (richiesta.Result == _RES_CONFERMA_CONFERMA_PAGAMENTO_.SI)
                {
                    // Marked Pagato for a deposit too; PagamentoPagato tells the caller that only
                    // the deposit amount was agreed.
                    PagamentoPagato = PagamentoParziale;
                    PagamentoStato = PagamentoStato_.Pagato;
                    PagagamentoGo(true, PagamentoParziale, PagamentoTotale);
                }
                else
                {
                    if (richiesta.Result == _RES_CONFERMA_CONFERMA_PAGAMENTO_.NO)
                    {
                        await Task.Run(async () =>
                        {
                            await Task.Delay(100);
                            ClosePop();
                        });
                    }
                }
            }
            catch (Exception ex)
            {

            }

        }

        /// <summary>
        /// Deposit now with the balance later; it differs from the deposit button in its terms for
        /// ObbligaParziale_e_Totale and in the state it records.
        /// </summary>
        private async void PagaParziale24OrePrimaButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                //mostra dialog
                string spese = "";
                if (App.MetodoPag[giorno] == MetodoPagamento_.RendiDisponibile)
                {
                    double speseStripe = ((PagamentoParziale / 100) * 2.9) / 100;
                    speseStripe = speseStripe + 0.25;
                    spese = CmpLingua.Con_la_cancellazione_ti_verrà_rimborsato_il_totale_meno_le_spese_di_gestione_fino_ad_un_massimo_di + " " + App.Valuta + String.Format("{0:0.00}", speseStripe) + " " + CmpLingua.di_spese_di_gestione;
                }
                else if (App.MetodoPag[giorno] == MetodoPagamento_.ObbligaParziale)
                {
                    spese = CmpLingua.Con_la_cancellazione_non_è_previsto_il_rimborso_dell_acconto;
                }
                else if (App.MetodoPag[giorno] == MetodoPagamento_.ObbligaParziale_e_Totale)
                {
                    spese = CmpLingua.Con_la_cancellazione_fino_a_24_ore_prima_del_servizio_ti_verrà_rimborsato_l_acconto;
                }
                else if (App.MetodoPag[giorno] == MetodoPagamento_.ObbligaParziale_e_Restante24orePrima)
                {
                    spese = CmpLingua.Con_la_cancellazione_non_è_previsto_il_rimborso_dell_acconto_24_ore_prima_del_servizio_ti_verrà_addebitato_il_saldo;
                }
                else if (App.MetodoPag[giorno] == MetodoPagamento_.ObbligaTotale)
                {
                    spese = CmpLingua.Con_la_cancellazione_non_è_previsto_alcun_rimborso;
                }
                else if (App.MetodoPag[giorno] == MetodoPagamento_.AddebitaPagamento24orePrima)
                {
                    spese = CmpLingua.E_possibile_la_cancellazione_senza_costi_fino_a_24_ore_prima_del_servizio_successivamente_ti_verrà_addebitato_il_saldo;
                }

                RichiestaConfermaPagamentoPopupPage richiesta = new RichiestaConfermaPagamentoPopupPage(CmpLingua.Procedi_al_pagamento_di + "\r\n" + App.Valuta + String.Format("{0:0.00}", (decimal)PagamentoParziale / 100), spese, CmpLingua.PAGA, CmpLingua.ANNULLA);

                await PopupNavigation.Instance.PushAsync(richiesta, true);
                await richiesta.PopupClosedTask;
                if (richiesta.Result == _RES_CONFERMA_CONFERMA_PAGAMENTO_.SI)
                {
                    PagamentoPagato = PagamentoParziale;
                    // This state is not AttesaSaldo24OrePrima, so PagagamentoGo still charges the
                    // deposit now.
                    PagamentoStato = PagamentoStato_.AccontoAttesaSaldo24OrePrima;
                    PagagamentoGo(true, PagamentoParziale, PagamentoTotale);
                }
                else
                {
                    if (richiesta.Result == _RES_CONFERMA_CONFERMA_PAGAMENTO_.NO)
                    {
                        await Task.Run(async () =>
                        {
                            await Task.Delay(100);
                            ClosePop();
                        });
                    }
                }
            }
            catch (Exception ex)
            {

            }

        }

        /// <summary>
        /// Creates and confirms a manually captured payment intent on the connected account and
        /// sets Risultato, PaymentId and PagamentoMetodoId on success. It runs on a worker thread,
        /// so UI changes go through BeginInvokeOnMainThread. Importo is in cents and Prezzo in
        /// currency units. The loop repeats only when the API rejects the email and the user enters
        /// a new one.
        /// </summary>
        private async void ConfermaPagamento(bool Acconto, double Importo, string PaymentMethodId, double Prezzo)
        {

            await Task.Run(async () =>
            {
                // Keeps the page and inner block visible under the progress dialog.
                Device.BeginInvokeOnMainThread(() =>
                {
                    Main.WarningFrame.IsVisible = true;
                    this.IsVisible = true;
                });

                bool ripeti;
                do
                {
                    ripeti = false;

                    // A new progress dialog for every attempt; each path closes it before pushing
                    // another popup.
                    DialogPage confermaPage = new DialogPage(CmpLingua.Pagamento + "...");
                    await PopupNavigation.Instance.PushAsync(confermaPage);

                    StripeException erroreStripe = null;
                    try
                    {
                        // Every call goes to the account in App.StripeAccountId, so the customer
                        // and payment method must exist on that account too.
                        var reqOptions = new RequestOptions()
                        {
                            StripeAccount = App.StripeAccountId,
                        };

                        // The fee base is PagamentoTotaleStripe, the discounted full total,
                        // whatever Importo is.
                        double pagamentoTotale = PagamentoTotaleStripe;

                        long Fee = 0;
                        if (App.Fee.Length > 0)
                        {
                            // The first character of App.Fee is a marker and the rest is the
                            // value, read with Italian culture after a dot is turned into a comma.
                            double valoreFee = Convert.ToDouble(App.Fee.Substring(1).Replace(".", ","), CultureInfo.GetCultureInfo("it-IT"));
                            if (App.Fee.StartsWith("%"))
                            {
                                // Percentage of the total in cents: 3600 with a value of 5 gives
                                // 18000, then 180 after the long division.
                                Fee = (long)(pagamentoTotale * valoreFee) / 100;
                            }
                            else
                            {
                                // Otherwise a fixed fee in currency units, so 1.5 gives 150 cents.
                                Fee = (long)(valoreFee * 100);
                            }
                           
                        }

                        // Text parts for the description and the metadata.
                        string StrAccount = App.dataStore.ProfiloSelezionato.username;
                        string StrOrario = Orario.ToString("dd/MM/yyyy HH:mm");
                        string StrOperatore = Prenotazione.Pa;
                        string StrServizio = Servizio.Nome.Replace("/", "_");
                        string StrReceiptMail = App.ReceiptEmail;

                        string StrDescrizione = "";
                        if (Acconto)
                        {
                            StrDescrizione += "(" + CmpLingua.Acconto + ") ";
                        }
                        StrDescrizione += CmpLingua.Account + ": " + StrAccount + " " + CmpLingua.Orario + ": " + StrOrario + " " + CmpLingua.Operatore + ": " + StrOperatore + " " + CmpLingua.Servizio + ": " + StrServizio;
                        // Slashes become underscores throughout the description, including the
                        // date written with slashes just above.
                        StrDescrizione = StrDescrizione.Replace("/", "_");

                        // Confirm true tries the charge at once and manual capture only holds the
                        // funds, so success here means an authorization waiting for capture, not a
                        // finished charge.
                        var options = new PaymentIntentCreateOptions
                        {
                            Amount = (long)Importo,
                            Currency = App.Currency,
                            Description = StrDescrizione,
                            Customer = App.StripeClienteId,
                            ApplicationFeeAmount = Fee,
                            PaymentMethod = PaymentMethodId,
                            Confirm = true,
                            CaptureMethod="manual",
                            ReceiptEmail = StrReceiptMail
                        };
                        // The return address for any redirect depends on the app language.
                        if (App.LinguaGet() == Lingua_.Italiano)
                        {
                            options.ReturnUrl = "https://www.booking-returns.example/confermastripe/";
                        }
                        else
                        {
                            options.ReturnUrl = "https://www.booking-returns.example/confermastripe_eng/";
                        }

                        
                        // Metadata records deposit or balance, the booking details, the price, the
                        // amount paid and the raw discount string or "Nessuno".
                        options.Metadata = new Dictionary<string, string>();
                        if (Acconto)
                        {
                            options.Metadata.Add("Tipo", "Acconto");
                        }
                        else
                        {
                            options.Metadata.Add("Tipo", "Saldo");
                        }
                        options.Metadata.Add("Ver", "1");
                        options.Metadata.Add("Req", "App");
                        options.Metadata.Add("Account", StrAccount);
                        options.Metadata.Add("Orario", Orario.ToString("dd/MM/yy HH:mm"));
                        options.Metadata.Add("Giorno", Orario.ToString("dd/MM/yy"));
                        options.Metadata.Add("Operatore", StrOperatore);
                        options.Metadata.Add("Servizio", StrServizio);
                        options.Metadata.Add("Prezzo", Prezzo.ToString("0.00"));
                        // Default ToString on currency units, so 1080 cents gives "10.8" without
                        // fixed decimals, unlike Prezzo.
                        options.Metadata.Add("Pagato", (Importo / 100).ToString());
                        if (App.Sconto.Length > 0)
                        {
                            options.Metadata.Add("Sconto", App.Sconto);
                        }
                        else
                        {
                            options.Metadata.Add("Sconto", "Nessuno");
                        }

                        var service = new PaymentIntentService();
                        var paymentIntent = service.Create(options, reqOptions);

                        // Funds held: the results are stored and this popup closes.
                        if (paymentIntent.Status == "requires_capture")
                        {
                            await confermaPage.ClosePopup();
                            Risultato = "OK";
                            PaymentId = paymentIntent.Id;
                            PagamentoMetodoId = PaymentMethodId;
                            ClosePop();

                        }
                        else if (paymentIntent.Status == "requires_action")
                        {
                            await confermaPage.ClosePopup();
                            // Extra authentication is needed: the redirect page opens in a web
                            // view and its closing is awaited.
                            WebViewPage tempPage = new WebViewPage(paymentIntent.NextAction.RedirectToUrl.Url);
                            await PopupNavigation.Instance.PushAsync(tempPage);
                            await tempPage.PopupClosedTask;
                            // The authentication can fail or be left unfinished in the web view, so
                            // the intent is read again under the dialog: only one now waiting for
                            // capture is paid.
                            await PopupNavigation.Instance.PushAsync(confermaPage);
                            paymentIntent = service.Get(paymentIntent.Id, null, reqOptions);
                            await confermaPage.ClosePopup();
                            if (paymentIntent.Status == "requires_capture")
                            {
                                Risultato = "OK";
                                PaymentId = paymentIntent.Id;
                                PagamentoMetodoId = PaymentMethodId;
                                ClosePop();
                            }
                            else
                            {
                                AvvisoPopupPage errorePage = new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Problemi_con_metodo_di_pagamento, false);
                                await PopupNavigation.Instance.PushAsync(errorePage, true);
                                await errorePage.PopupClosedTask;
                            }
                            tempPage = null;
                        }
                        else
                        {
                            // Any other status counts as a failure; after the notice the page is
                            // shown again for another try.
                            await confermaPage.ClosePopup();

                            AvvisoPopupPage errorePage = new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Problemi_con_metodo_di_pagamento, false);
                            await PopupNavigation.Instance.PushAsync(errorePage, true);
                            await errorePage.PopupClosedTask;

                            Device.BeginInvokeOnMainThread(new Action(() =>
                            {
                                Main.WarningFrame.IsVisible = true;
                                this.IsVisible = true;
                            }));

                            errorePage = null;
                        }
                        paymentIntent = null;
                    }
                    catch (StripeException e)
                    {
                        // Only payment API errors are kept here for the handling below.
                        erroreStripe = e;
                    }
                    // Closes the dialog on the error path as well; the other paths closed it
                    // already.
                    await confermaPage.ClosePopup();

                    // The API message is shown to the user; two known messages also change state.
                    if (erroreStripe != null)
                    {

                        Device.BeginInvokeOnMainThread(new Action(() =>
                        {
                            Main.WarningFrame.IsVisible = true;
                            this.IsVisible = true;
                        }));


                        await Task.Delay(250);

                        await confermaPage.ClosePopup();
                        AvvisoPopupPage errorePage = new AvvisoPopupPage(CmpLingua.Attenzione, erroreStripe.Message, false);
                        await PopupNavigation.Instance.PushAsync(errorePage, true);
                        await errorePage.PopupClosedTask;

                        Device.BeginInvokeOnMainThread(new Action(() =>
                        {
                            Main.WarningFrame.IsVisible = true;
                            this.IsVisible = true;
                        }));



                        // A customer missing on the account clears the stored id, so VerificaCarta
                        // or the STRIPE_MOBILE_PAY path deals with the customer again next time;
                        // the loop does not repeat.
                        if (erroreStripe.Message.Contains("No such customer"))
                        {
                            App.StripeClienteId = "";
                        }
                        // A rejected email forces a new prompt; on "OK" the whole attempt repeats
                        // with a fresh dialog.
                        if (erroreStripe.Message.Contains("Invalid email"))
                        {
                            if (await VerificaMail(true) == "OK")
                            {
                                ripeti = true;
                            }
                        }

                    }
                } while (ripeti);
            });
        }

        /// <summary>
        /// Creates a customer named after the selected profile on the connected account, stores its
        /// id in App.StripeClienteId and saves it through DataReader. Returns "OK", "(err.89)" when
        /// saving fails, "(err.88)" for an empty id or "(err.87)" on an exception; the id stays in
        /// App even when saving fails.
        /// </summary>
        private string CreaCliente()
        {
            string retval = "";
            try
            {
                var reqOptions = new RequestOptions()
                {
                    StripeAccount = App.StripeAccountId,
                };


                var options = new CustomerCreateOptions
                {
                    Name = App.dataStore.ProfiloSelezionato.username
                };

                CustomerService service = new CustomerService();
                Customer customer = service.Create(options, reqOptions);

                if (customer.Id != "")
                {
                    App.StripeClienteId = customer.Id;

                    DataReader d = new DataReader();
                    retval = d.StripeAccountSet(customer.Id);

                    if (retval == "OK")
                    {
                        retval = "OK";
                    }
                    else
                    {
                        retval = "(err.89)";
                    }
                }
                else
                {
                    retval = "(err.88)";
                }
            }
            catch (Exception ex)
            {
                retval = "(err.87)";
            }

            return retval;
        }

        /// <summary>
        /// Turns a card token into a card payment method on the connected account and attaches it
        /// to App.StripeClienteId. Returns null when creation fails; when only attaching fails, the
        /// created method is still returned.
        /// </summary>
        private PaymentMethod AttaccaMetodoPagamento(string TokenId)
        {
            PaymentMethod Output = null;
            try
            {
                var reqOptions = new RequestOptions()
                {
                    StripeAccount = App.StripeAccountId,
                };

                var options1 = new PaymentMethodCreateOptions
                {
                    Type = "card",
                    Card = new PaymentMethodCardOptions
                    {
                        Token = TokenId
                    },
                };

                Output = new PaymentMethodService().Create(options1, reqOptions);

                var options = new PaymentMethodAttachOptions
                {
                    Customer = App.StripeClienteId,
                };
                new PaymentMethodService().Attach(
                  Output.Id,
                  options, reqOptions);

            }
            catch (Exception ex)
            {

            }
            return Output;

        }


        /// <summary>
        /// Importo is in cents, Prezzo in currency units. Checks the minimum, asks how to pay and,
        /// from the method and PagamentoStato, either keeps the payment method and closes with
        /// "OK24" or passes to ConfermaPagamento.
        /// </summary>
        private async void PagagamentoGo(bool Acconto, double Importo, double Prezzo)
        {
            try
            {
                // 50 cents is the lowest amount allowed, matching the 0.50 in the message; the
                // popup stays open afterwards.
                if (Importo < 50)
                {
                    BloccoInternoStackLayout.IsVisible = true;
                    this.IsVisible = true;

                    AvvisoPopupPage richiestaErrore = new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Impossibile_effettuare_il_pagamento_di_un_importo_inferiore_a + " " + App.Valuta + " 0.50", false);
                    await PopupNavigation.Instance.PushAsync(richiestaErrore);
                    await richiestaErrore.PopupClosedTask;
                }
                else
                {
                    // Lets the user choose between the saved card and STRIPE_MOBILE_PAY; the
                    // booking is passed along.
                    RichiestaMetodoPagamentoPage richiesta = new RichiestaMetodoPagamentoPage(Prenotazione);
                    await PopupNavigation.Instance.PushAsync(richiesta, true);
                    await richiesta.PopupClosedTask;

                    if (richiesta.Result == RichiestaMetodoPagamentoPage._RES_METODO_PAGAMENTO_.CARD_PAY)
                    {
                        // VerificaCarta makes sure a customer and a saved payment method exist and
                        // asks the user to set one up if not.
                        bool retval = await VerificaCarta();
                        if (retval)
                        {
                            App.update.TimeoutSicurezza = 300;//5 minuti

                            DataReader d = new DataReader();
                            // Reserves the slot before any charge; any reply other than "OK" means
                            // the time is gone, so the user is told and the popup closes.
                            string ret = d.BloccaPrenotazione(Prenotazione);
                            if (ret == "OK")
                            {
                                // Set only by the consent button: nothing is charged now and the
                                // saved method is returned for the later charge.
                                if (PagamentoStato == PagamentoStato_.AttesaSaldo24OrePrima)
                                {
                                    Risultato = "OK24";
                                    PaymentId = "";
                                    PagamentoMetodoId = App.PaymentMethodId;
                                    await Task.Run(async () =>
                                    {
                                        await Task.Delay(100);
                                        ClosePop();
                                    });
                                }
                                else
                                {
                                    // Charges with the method already saved in
                                    // App.PaymentMethodId.
                                    ConfermaPagamento(Acconto, Importo, App.PaymentMethodId, Prezzo);
                                }

                            }
                            else
                            {
                                PrenotazioneRifiutataPage rifiutataPage = new PrenotazioneRifiutataPage(CmpLingua.Troppo_tardi_l_orario_non_è_più_disponibile, false);
                                await PopupNavigation.Instance.PushAsync(rifiutataPage, true);
                                await rifiutataPage.PopupClosedTask;

                                await Task.Run(async () =>
                                {
                                    await Task.Delay(100);
                                    ClosePop();
                                });
                            }
                        }
                    }
                    else if (richiesta.Result == RichiestaMetodoPagamentoPage._RES_METODO_PAGAMENTO_.STRIPE_MOBILE_PAY)
                    {
                        // The amount is passed in currency units as decimal; the platform service
                        // answers through the MessagingCenter messages subscribed below.
                        DependencyService.Get<DalriBex.Interface.IPaymentService>().AuthorizePayment((decimal)Importo / 100);
                        MessagingCenter.Subscribe<Xamarin.Forms.Application, string>(this, "PagamentoConfermato", async (s, TokenId) =>
                        {
                            // Unsubscribing first means only one token is handled per request.
                            MessagingCenter.Unsubscribe<Xamarin.Forms.Application, string>(this, "PagamentoConfermato");

                            try
                            {
                                //crea account e utente di stripe
                                if (App.StripeClienteId.Length == 0)
                                {
                                    // A customer is created only when none is known; on failure
                                    // the error code is shown and the handler stops.
                                    string retval = CreaCliente();

                                    if (retval != "OK")
                                    {
                                        Device.BeginInvokeOnMainThread(new Action(() =>
                                        {
                                            Main.WarningFrame.IsVisible = true;
                                            this.IsVisible = true;
                                        }));

                                        AvvisoPopupPage richiesta2 = new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Errore_prego_riprovare + " " + retval, true);
                                        await PopupNavigation.Instance.PushAsync(richiesta2, true);
                                        await richiesta2.PopupClosedTask;
                                        return;
                                    }
                                }

                                //attacca il metodo di pagamento all'account
                                PaymentMethod paymentMethod = AttaccaMetodoPagamento(TokenId);
                                // From here the token path ends like the card path: kept for later
                                // under AttesaSaldo24OrePrima, charged now otherwise.
                                if (paymentMethod != null)
                                {
                                    if (PagamentoStato == PagamentoStato_.AttesaSaldo24OrePrima)
                                    {
                                        Risultato = "OK24";
                                        PaymentId = "";
                                        PagamentoMetodoId = paymentMethod.Id;
                                        await Task.Run(async () =>
                                        {
                                            await Task.Delay(100);
                                            ClosePop();
                                        });
                                    }
                                    else
                                    {
                                        ConfermaPagamento(Acconto, Importo, paymentMethod.Id, Prezzo);
                                    }
                                }

                            }
                            catch (Exception ex)
                            {
                                Device.BeginInvokeOnMainThread(new Action(() =>
                                {
                                    Main.WarningFrame.IsVisible = true;
                                    this.IsVisible = true;
                                }));

                                AvvisoPopupPage richiesta2 = new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Errore_prego_riprovare, true);
                                await PopupNavigation.Instance.PushAsync(richiesta2, true);
                                await richiesta2.PopupClosedTask;
                            }
                        });
                        // Errors from the platform payment are shown with their own message.
                        MessagingCenter.Subscribe<Xamarin.Forms.Application, string>(this, "PagamentoErrore", async (s, Messaggio) =>
                        {

                            Device.BeginInvokeOnMainThread(new Action(() =>
                            {
                                Main.WarningFrame.IsVisible = true;
                                this.IsVisible = true;
                            }));

                            AvvisoPopupPage richiesta2 = new AvvisoPopupPage(CmpLingua.Attenzione, Messaggio, false);
                            await PopupNavigation.Instance.PushAsync(richiesta2, true);
                            await richiesta2.PopupClosedTask;
                        });
                        // When PagamentoFinito arrives, the page and inner block are shown again.
                        MessagingCenter.Subscribe<Xamarin.Forms.Application>(this, "PagamentoFinito", (s) =>
                        {
                            Device.BeginInvokeOnMainThread(new Action(() =>
                            {
                                Main.WarningFrame.IsVisible = true;
                                this.IsVisible = true;
                            }));
                        });
                    }
                    else if (richiesta.Result == RichiestaMetodoPagamentoPage._RES_METODO_PAGAMENTO_.NON_PIU_DISPONIBILE)
                    {
                        // The slot was taken in the meantime: notice, then close.
                        PrenotazioneRifiutataPage rifiutataPage = new PrenotazioneRifiutataPage(CmpLingua.Troppo_tardi_l_orario_non_è_più_disponibile, false);
                        await PopupNavigation.Instance.PushAsync(rifiutataPage, true);
                        await rifiutataPage.PopupClosedTask;

                        await Task.Run(async () =>
                        {
                            await Task.Delay(100);
                            ClosePop();
                        });
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// True when both a customer id and a payment method id are set, either already or after
        /// ImpostaPagamentiPage. Otherwise, or on an exception, an error notice is shown and false
        /// returned.
        /// </summary>
        private async Task<bool> VerificaCarta()
        {
            try
            {

                if (App.StripeClienteId.Length == 0 || App.PaymentMethodId.Length == 0)
                {
                    BloccoInternoStackLayout.IsVisible = true;
                    this.IsVisible = true;

                    AvvisoPopupPage richiesta = new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Devi_prima_impostare_un_metodo_di_pagamento, false);
                    await PopupNavigation.Instance.PushAsync(richiesta, true);
                    await richiesta.PopupClosedTask;

                    ImpostaPagamentiPage impostaPagamentiPage = new ImpostaPagamentiPage();
                    await PopupNavigation.Instance.PushAsync(impostaPagamentiPage, true);
                    await impostaPagamentiPage.PopupClosedTask;

                    // Checked again after the setup page closes; if either id is still missing,
                    // control falls through to the error notice below.
                    if (App.StripeClienteId.Length > 0 && App.PaymentMethodId.Length > 0)
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {

            }

            BloccoInternoStackLayout.IsVisible = true;
            this.IsVisible = true;

            AvvisoPopupPage richiesta2 = new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Errore_verifica_carta, false);
            await PopupNavigation.Instance.PushAsync(richiesta2, true);
            await richiesta2.PopupClosedTask;

            return false;
        }

        /// <summary>
        /// Consent to a later charge of the full discounted total: the state AttesaSaldo24OrePrima
        /// makes PagagamentoGo only keep the payment method and close with "OK24".
        /// </summary>
        private async void AcconsentiButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                //mostra dialog
                string spese = "";

                spese = CmpLingua.E_possibile_la_cancellazione_senza_costi_fino_a_24_ore_prima_del_servizio_successivamente_ti_verrà_addebitato_il_saldo;


                // Same amount display as full payment, so 3600 cents shows 36.00, but worded as an
                // authorization.
                RichiestaConfermaPagamentoPopupPage richiesta = new RichiestaConfermaPagamentoPopupPage(CmpLingua.Autorizza_il_pagamento_di + "\r\n" + App.Valuta + String.Format("{0:0.00}", (decimal)PagamentoTotaleStripe / 100), spese, CmpLingua.ACCONSENTI, CmpLingua.ANNULLA);

                await PopupNavigation.Instance.PushAsync(richiesta, true);
                await richiesta.PopupClosedTask;
                if (richiesta.Result == _RES_CONFERMA_CONFERMA_PAGAMENTO_.SI)
                {
                    PagamentoPagato = PagamentoTotaleStripe;
                    PagamentoStato = PagamentoStato_.AttesaSaldo24OrePrima;
                    PagagamentoGo(false, PagamentoTotaleStripe, PagamentoTotale);
                }
                else
                {
                    if (richiesta.Result == _RES_CONFERMA_CONFERMA_PAGAMENTO_.NO)
                    {
                        await Task.Run(async () =>
                        {
                            await Task.Delay(100);
                            ClosePop();
                        });
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }
    }
}
