/*
 * Offers a choice of payment for one booking: the saved card or the phone wallet. The caller
 * pushes the popup, awaits PopupClosedTask, then reads Result. Result stays ANNULLATO unless
 * Scelta overwrites it, and Scelta turns any choice into NON_PIU_DISPONIBILE when the booking time
 * has already passed.
 */
using System;
using System.Threading.Tasks;
using DalriBex.Pages;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace DalriBex.Stripe
{
    /// <summary>
    /// Asks how to pay for a booking: the saved card or the phone's wallet (Google Pay / Apple Pay).
    /// A slot whose time has passed meanwhile answers NON_PIU_DISPONIBILE; closing answers ANNULLATO.
    /// </summary>
    public class RichiestaMetodoPagamentoPage : PopupPage
    {
        public enum _RES_METODO_PAGAMENTO_ { ANNULLATO, CARD_PAY, STRIPE_MOBILE_PAY, NON_PIU_DISPONIBILE }

        /// <summary>
        /// Left unchanged by Cancel, so closing without a choice reports ANNULLATO.
        /// </summary>
        public _RES_METODO_PAGAMENTO_ Result = _RES_METODO_PAGAMENTO_.ANNULLATO;
        private TaskCompletionSource<bool> taskCompletionSource;
        public Task PopupClosedTask => this.taskCompletionSource.Task;
        CmpPrenotazioni Prenotazione;

        public RichiestaMetodoPagamentoPage(CmpPrenotazioni prenotazione)
        {
            Prenotazione = prenotazione;
            this.CloseWhenBackgroundIsClicked = false;

            ImageButton cartaButton = new ImageButton { Source = CmpLingua.carta_img, HeightRequest = 60, BackgroundColor = Color.Transparent };
            cartaButton.Clicked += (s, e) => Scelta(_RES_METODO_PAGAMENTO_.CARD_PAY);
            // Only the label depends on the platform; both platforms report STRIPE_MOBILE_PAY.
            Button walletButton = PopupSemplice.Bottone(Device.RuntimePlatform == Device.iOS ? "Apple Pay" : "Google Pay", 200);
            walletButton.Clicked += (s, e) => Scelta(_RES_METODO_PAGAMENTO_.STRIPE_MOBILE_PAY);
            Button annullaButton = PopupSemplice.Bottone(CmpLingua.ANNULLA, 200);
            annullaButton.Clicked += async (s, e) => await PopupNavigation.Instance.PopAsync(true);

            StackLayout stack = new StackLayout { Padding = 10 };
            stack.Children.Add(new Label { Text = CmpLingua.Metodo_di_pagamento, FontSize = 22, FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center });
            stack.Children.Add(cartaButton);
            stack.Children.Add(walletButton);
            stack.Children.Add(annullaButton);

            Content = PopupSemplice.Riquadro(stack);
        }

        private async void Scelta(_RES_METODO_PAGAMENTO_ metodo)
        {
            // The time is checked when the button is pressed, not when the popup opened. For
            // example, a 10:00 slot chosen at 10:01 gives NON_PIU_DISPONIBILE; a slot exactly at
            // the current time counts as passed.
            Result = MyConvert.ConvertiData(Prenotazione.Or) <= DateTime.Now ? _RES_METODO_PAGAMENTO_.NON_PIU_DISPONIBILE : metodo;
            await PopupNavigation.Instance.PopAsync(true);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            this.taskCompletionSource = new TaskCompletionSource<bool>();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Completes the awaited task on every close: Cancel, a choice, or a slot no longer
            // available.
            this.taskCompletionSource.SetResult(true);
        }
    }
}
