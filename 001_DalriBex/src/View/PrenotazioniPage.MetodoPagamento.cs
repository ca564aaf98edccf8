/*
 * Looks up a Stripe payment intent by id and turns the card used for its latest charge into a
 * short display line. While the lookup runs, a wait popup is shown; the popup is closed afterwards
 * whether or not the lookup succeeded, and any failure yields an empty string.
 */
using System;
using Newtonsoft.Json;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

using Acr.UserDialogs;

using Xamarin.Essentials;
using System.Net.Http;
using Plugin.Badge.Abstractions;
using DalriBex.Pages;
using Plugin.Geolocator;

using FFImageLoading.Svg.Forms;
using FFImageLoading.Forms;

using Stripe;
using FFImageLoading;

namespace DalriBex.View
{
    public partial class PrenotazioniPage : ContentPage
	{
        /// <summary>
        /// Pgi is the payment intent id; with last four digits 4242 and expiry 12/2030 the result
        /// is "Carta **** 4242 Scadenza 12/2030".
        /// </summary>
        async Task<String> MetodoPagamentoGet(string Pgi)
        {
            // Stays empty if any step in the try block throws, so callers get "" on failure.
            string card = "";

            DialogPage dialog = new DialogPage(CmpLingua.Attendere + "...");

            try
            {
                // The popup is pushed on the main thread and not awaited.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(dialog, true);
                });

                // Short pause before the synchronous Stripe call, presumably so the popup gets a
                // chance to appear.
                await Task.Delay(500);


                // The lookup is made on the connected account stored in App.StripeAccountId.
                RequestOptions requestOptions = new RequestOptions() { StripeAccount = App.StripeAccountId };
                var service = new global::Stripe.PaymentIntentService();
                // Expanding latest_charge fills LatestCharge with the full charge object, which
                // the card details below are read from.
                var paymentIntent = service.Get(Pgi, new PaymentIntentGetOptions { Expand = new System.Collections.Generic.List<string> { "latest_charge" } }, requestOptions);

                card = "Carta **** " + paymentIntent.LatestCharge.PaymentMethodDetails.Card.Last4
                    + " Scadenza " + paymentIntent.LatestCharge.PaymentMethodDetails.Card.ExpMonth
                    + "/" + paymentIntent.LatestCharge.PaymentMethodDetails.Card.ExpYear;
            }
            catch (Exception e)
            {
            }

            // Runs after both the success and the failure path.
            dialog.ClosePopup();

            return card;
        }
    }
}
