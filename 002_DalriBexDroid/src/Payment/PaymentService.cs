/*
 * Starts a Google Pay card payment. It builds the PaymentDataRequest JSON for API version 2.0:
 * AMEX, Mastercard and Visa cards, with either PAN_ONLY or CRYPTOGRAM_3DS authentication. The card
 * is tokenized by the Stripe gateway, and the amount, currency and merchant id come from App.
 * App.SandBox chooses the test or the production Wallet environment. The method returns as soon as
 * the sheet is launched, and any exception is swallowed, so the outcome reaches the app only
 * through the activity result.
 */
using System;
using System.Globalization;
using Android.Gms.Wallet;
using DalriBex.Interface;
using Newtonsoft.Json.Linq;

namespace DalriBex.Droid.Payment
{
    /// <summary>
    /// Pagamento con Google Pay: apre il foglio di pagamento con request code 999. La risposta arriva a
    /// MainActivity.OnActivityResult, che manda il token con "PagamentoConfermato" o l'errore con
    /// "PagamentoErrore".
    /// </summary>
    public class PaymentService : IPaymentService
    {
        /// <summary>
        /// Public so that the activity's result handler can recognise the Google Pay answer by this
        /// code.
        /// </summary>
        public const int RichiestaGooglePay = 999;

        /// <summary>
        /// The amount is sent with two decimals, formatted in the invariant culture so the
        /// separator is always a dot: 12.5 becomes "12.50" and 3.456 becomes "3.46".
        /// </summary>
        public void AuthorizePayment(decimal amount)
        {
            try
            {
                // The card token is made by Stripe, the gateway named in the request, with the
                // shop's publishable key.
                JObject richiesta = new JObject(
                    new JProperty("apiVersion", 2),
                    new JProperty("apiVersionMinor", 0),
                    new JProperty("allowedPaymentMethods", new JArray(new JObject(
                        new JProperty("type", "CARD"),
                        new JProperty("parameters", new JObject(
                            new JProperty("allowedAuthMethods", new JArray("PAN_ONLY", "CRYPTOGRAM_3DS")),
                            new JProperty("allowedCardNetworks", new JArray("AMEX", "MASTERCARD", "VISA")))),
                        new JProperty("tokenizationSpecification", new JObject(
                            new JProperty("type", "PAYMENT_GATEWAY"),
                            new JProperty("parameters", new JObject(
                                new JProperty("gateway", "stripe"),
                                new JProperty("stripe:version", "2018-10-31"),
                                new JProperty("stripe:publishableKey", App.StripePublicApiKey)))))))),
                    new JProperty("transactionInfo", new JObject(
                        new JProperty("totalPriceStatus", "FINAL"),
                        new JProperty("totalPrice", amount.ToString("0.00", CultureInfo.InvariantCulture)),
                        new JProperty("currencyCode", App.Currency))),
                    new JProperty("merchantInfo", new JObject(
                        new JProperty("merchantId", App.MerchantId_GOOGLE))));

                // SandBox selects Google's test environment, where no real card is charged.
                int ambiente = App.SandBox ? WalletConstants.EnvironmentTest : WalletConstants.EnvironmentProduction;
                PaymentsClient paymentsClient = WalletClass.GetPaymentsClient(MainActivity.main, new WalletClass.WalletOptions.Builder().SetEnvironment(ambiente).Build());
                // Parses the JSON built above into the Wallet request object.
                PaymentDataRequest request = PaymentDataRequest.FromJson(richiesta.ToString());
                // LoadPaymentData returns a task. ResolveTask shows the payment sheet over
                // MainActivity.main and delivers the outcome with RichiestaGooglePay as the
                // request code.
                AutoResolveHelper.ResolveTask(paymentsClient.LoadPaymentData(request), MainActivity.main, RichiestaGooglePay);
            }
            catch (Exception ex)
            {
            }
        }
    }
}
