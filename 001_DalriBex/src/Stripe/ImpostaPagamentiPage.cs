/*
 * Shows a popup that collects a card number, expiry month and year and a CVC, then registers the
 * card for payments. The click handler checks the fields in order and, only when all pass, calls
 * SalvaCarta. SalvaCarta creates the payment method on the account in App.StripeAccountId, creates
 * a customer if App.StripeClienteId is empty, attaches the method, and registers it with the
 * server through DataReader.StripeCartaSet. It returns an empty string on success, otherwise the
 * message to show. Callers await PopupClosedTask, whose source is created in OnAppearing and
 * completed in OnDisappearing.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DalriBex.Pages;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Stripe;
using Xamarin.Forms;

namespace DalriBex.Stripe
{
    /// <summary>
    /// Sets up the card used for in-app payments: the card is created on the shop's Stripe account,
    /// attached to the customer (created first when there is none, as RichiestaPagamentoPage does)
    /// and stored on the booking server with StripeCartaSet. Afterwards App.StripeClienteId and
    /// App.PaymentMethodId hold the new values.
    /// </summary>
    public class ImpostaPagamentiPage : PopupPage
    {
        /// <summary>
        /// Created anew each time the popup appears. Its result is always true, so awaiting callers
        /// cannot tell a saved card from a cancel.
        /// </summary>
        private TaskCompletionSource<bool> taskCompletionSource;
        public Task PopupClosedTask => this.taskCompletionSource.Task;
        Entry NumeroEntry, MeseEntry, AnnoEntry, CvcEntry;

        public ImpostaPagamentiPage()
        {
            // Tapping outside does not close the popup; only the two buttons pop it.
            this.CloseWhenBackgroundIsClicked = false;

            NumeroEntry = new Entry { Placeholder = CmpLingua.Numero_della_carta, Keyboard = Keyboard.Numeric };
            MeseEntry = new Entry { Placeholder = CmpLingua.Scadenza + " MM", Keyboard = Keyboard.Numeric };
            AnnoEntry = new Entry { Placeholder = CmpLingua.Scadenza + " YYYY", Keyboard = Keyboard.Numeric };
            CvcEntry = new Entry { Placeholder = "Cvc", Keyboard = Keyboard.Numeric };
            Button aggiungiButton = PopupSemplice.Bottone(CmpLingua.Aggiungi_carta, 200);
            aggiungiButton.Clicked += AggiungiButton_Clicked;
            Button annullaButton = PopupSemplice.Bottone(CmpLingua.ANNULLA, 200);
            annullaButton.Clicked += async (s, e) => await PopupNavigation.Instance.PopAsync(true);

            StackLayout stack = new StackLayout { Padding = 10 };
            stack.Children.Add(new Label { Text = CmpLingua.Impostazioni_pagamento, FontSize = 22, FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center });
            stack.Children.Add(NumeroEntry);
            stack.Children.Add(MeseEntry);
            stack.Children.Add(AnnoEntry);
            stack.Children.Add(CvcEntry);
            stack.Children.Add(aggiungiButton);
            stack.Children.Add(annullaButton);

            Content = PopupSemplice.Riquadro(stack);
        }

        private async void AggiungiButton_Clicked(object sender, EventArgs e)
        {
            // Spaces are removed so grouped input such as "1234 5678 9012 3456" becomes 16 digits.
            string numero = (NumeroEntry.Text ?? "").Replace(" ", "");
            int mese, anno;
            string errore = "";
            // Only the first failing check sets the message. Here the number only needs at least
            // 13 characters, all digits; any other problem surfaces later as the Stripe error.
            if (numero.Length < 13 || !numero.All(char.IsDigit))
                errore = CmpLingua.Inserire_un_numero_di_carta_valido;
            else if (!int.TryParse(MeseEntry.Text, out mese) || mese < 1 || mese > 12)
                errore = CmpLingua.Inserire_un_mese_di_scadenza_valido;
            else if (!int.TryParse(AnnoEntry.Text, out anno) || anno < DateTime.Now.Year)
                errore = CmpLingua.Inserire_un_anno_di_scadenza_valido;
            else if (string.IsNullOrEmpty(CvcEntry.Text))
                errore = CmpLingua.Inserire_il_codice_Cvc;
            else
                errore = SalvaCarta(numero, mese, anno, CvcEntry.Text);

            // Every branch above assigns a string, so errore is never null; an empty string means
            // the card was saved.
            if (errore.Length > 0)
            {
                AvvisoPopupPage avviso = new AvvisoPopupPage(CmpLingua.Attenzione, errore, false);
                await PopupNavigation.Instance.PushAsync(avviso, true);
                return;
            }

            // The form is popped before the confirmation is pushed, so PopupClosedTask completes
            // before the user sees the confirmation.
            await PopupNavigation.Instance.PopAsync(true);
            await PopupNavigation.Instance.PushAsync(new AvvisoPopupPage(CmpLingua.Impostazioni_pagamento, CmpLingua.La_carta_è_stata_aggiunta_correttamente, false), true);
        }

        /// <summary>Returns "" when the card is saved, else the message to show.</summary>
        private string SalvaCarta(string numero, int mese, int anno, string cvc)
        {
            try
            {
                // Every Stripe call below uses the same connected account, so the method, customer
                // and attach all refer to objects on that account.
                var reqOptions = new RequestOptions()
                {
                    StripeAccount = App.StripeAccountId,
                };

                // These Stripe calls are synchronous, so the UI thread waits for each network
                // round trip.
                PaymentMethod metodo = new PaymentMethodService().Create(new PaymentMethodCreateOptions
                {
                    Type = "card",
                    Card = new PaymentMethodCardOptions { Number = numero, ExpMonth = mese, ExpYear = anno, Cvc = cvc },
                }, reqOptions);

                // An empty StripeClienteId means no customer yet. The new id is stored in App at
                // once, so a later failure still keeps it.
                if (App.StripeClienteId.Length == 0)
                {
                    Customer customer = new CustomerService().Create(new CustomerCreateOptions { Name = App.dataStore.ProfiloSelezionato.username }, reqOptions);
                    App.StripeClienteId = customer.Id;
                }

                new PaymentMethodService().Attach(metodo.Id, new PaymentMethodAttachOptions { Customer = App.StripeClienteId }, reqOptions);

                DataReader d = new DataReader();
                // The server must answer exactly "OK". Any other answer falls through to the error
                // message, even though the method is already attached to the customer.
                if (d.StripeCartaSet(App.StripeClienteId, metodo.Card.Last4, metodo.Id) == "OK")
                {
                    // PaymentMethodId changes only after the server confirms.
                    App.PaymentMethodId = metodo.Id;
                    return "";
                }
            }
            catch (Exception)
            {
            }
            // Reached by a non-OK answer or by any exception, such as a declined card or a network
            // error; all give the same message.
            return CmpLingua.Errore_verifica_carta;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            this.taskCompletionSource = new TaskCompletionSource<bool>();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            this.taskCompletionSource.SetResult(true);
        }
    }
}
