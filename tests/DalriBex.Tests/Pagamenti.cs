// Payments (area 11): the payment page of a Saturday booking (in the seed Saturday's method is 4,
// deposit or total, 30 % deposit), Google Pay, the card setup page, the payment history, and the paid path over a fake
// Stripe HTTP handler that only the test installs (Stripe itself cannot be reached from here).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Stripe;
using Xunit;

namespace DalriBex.Tests
{
    /// <summary>
    /// Payment tests drive bookings and the card pages through the app, then read the resulting
    /// customer and booking records from t.Server. Two tests route the Stripe.net global client
    /// through FintoStripe and reset it in finally.
    /// </summary>
    public class Pagamenti
    {
        [Fact]
        public void J49_ASaturdayBookingAsksTheReceiptMailShowsTheAmountsAndWithoutStripeOrWalletIsNotBooked()
        {
            using (var t = new Telefono())
            {
                Griglia(t);
                Prenota(t, Sabato(), "Marco");
                t.Attendi("email address to receive payment receipts");
                // This address is refused and EmailRicevute stays empty, so the prompt comes back
                // on the second booking below.
                t.Tocca("entry", "type", "mario.example.it");
                t.Tocca("(OK)");
                t.Attendi("Email address not valid");
                t.Tocca("(OK)");
                Assert.Equal("", Mario(t).EmailRicevute);

                Prenota(t, Sabato(), "Marco");
                t.Attendi("email address to receive payment receipts");
                t.Tocca("entry", "type", "mario@example.it");
                t.Tocca("(OK)");
                // The amounts shown trace to a 15.00 total, and 15.00 × 0.30 gives the 4.50
                // deposit.
                string s = t.Attendi("(PAY TOTAL)");
                Assert.Equal("mario@example.it", Mario(t).EmailRicevute);
                foreach (string x in new[] { "payment of the 30%", "€.15.00", "Deposit", "€.4.50", "(PAY DEPOSIT)", "(CANCEL)" })
                    Assert.Contains(x, s);

                // the wallet: the phone's Google Pay sheet closes with no payment
                t.Tocca("(PAY TOTAL)");
                s = t.Attendi("Proceed with the payment");
                Assert.Contains("€.15.00", s);
                Assert.Contains("refunded the difference between the deposit and the total", s);
                // Google Pay opens the phone's sheet for the amount; the sheet closing without a
                // payment shows Canceled and books nothing.
                t.Tocca("(PAY)");
                t.Attendi("Payment method");
                t.Tocca("Google Pay");
                t.Attendi("Canceled");
                // The logged sheet amount has a dot and two decimals followed by EUR, here 15.00.
                Assert.Contains(t.Phone.Lines, l => l.Contains("Google Pay sheet: 15.00 EUR"));
                t.Tocca("(OK)");

                // the card: none saved, so the setup page; Stripe cannot be reached
                t.Tocca("(PAY DEPOSIT)");
                s = t.Attendi("Proceed with the payment");
                Assert.Contains("€.4.50", s);
                t.Tocca("(PAY)");
                t.Attendi("Payment method");
                // With no card saved, the card icon leads to the setup page instead of a charge.
                t.Tocca("carta_eng.png");
                t.Attendi("You have to set a payment method first");
                t.Tocca("(OK)");
                t.Attendi("(Card number)");
                // The add attempt fails with the error. The card page stays open until CANCEL,
                // which reports the same error again before going back to the payment page.
                Carta(t, "4242424242424242", "12");
                t.Attendi("Error: check the card");
                t.Tocca("(OK)");
                t.Tocca("(CANCEL)");
                t.Attendi("Error: check the card");
                t.Tocca("(OK)");
                t.Attendi("(PAY TOTAL)");
                t.Tocca("(CANCEL)");
                t.Attendi("tabs:");
                // Leaving the payment page with CANCEL books nothing and saves no payment method.
                Assert.Empty(t.Server.Prenotazioni());
                Assert.Equal("", Mario(t).PaymentMethodId);
            }
        }

        [Fact]
        public void TheDaysMethodDecidesTheButtonsAndOnlyAnOptionalPaymentLetsTheBookingGoOnUnpaid()
        {
            using (var t = new Telefono())
            {
                // Friday: charged 24 h before; Saturday: payment optional; a 20 % discount; the mail is known
                t.Server.ImpostaNegozio(n =>
                {
                    // MetodoPag is indexed by DayOfWeek number, so index 5 is Friday and index 6
                    // is Saturday.
                    n.MetodoPag[5] = 7;
                    n.MetodoPag[6] = 2;
                    n.Sconto = "20 %";
                    n.ClienteDi("mario").EmailRicevute = "mario@example.it";
                });
                Griglia(t);
                // Sabato().AddDays(-1) is the Friday before. There the page offers AGREE and no
                // pay buttons, and 15.00 less 20 % shows as 12.00.
                Prenota(t, Sabato().AddDays(-1), "Marco");
                string s = t.Attendi("(AGREE)");
                Assert.Contains("charged 24 hours before the appointment", s);
                Assert.Contains("€.12.00", s);
                Assert.DoesNotContain("(PAY", s);
                t.Tocca("(CANCEL)");
                t.Attendi("tabs:");

                Prenota(t, Sabato(), "Marco");
                s = t.Attendi("Do you want to pay now?");
                Assert.Contains("€.15.00", s);
                Assert.Contains("€.12.00", s);
                // Without a deposit option, only the total can be paid.
                Assert.DoesNotContain("Deposit", s);
                Assert.DoesNotContain("(PAY DEPOSIT)", s);
                t.Tocca("(PAY TOTAL)");
                s = t.Attendi("Proceed with the payment");
                // The confirmation uses the discounted amount.
                Assert.Contains("€.12.00", s);
                Assert.Contains("€.0.60", s);
                // Cancelling the confirmation goes back to the optional choice, where NOT NOW
                // books without paying.
                t.Tocca("(CANCEL)");
                t.Attendi("(NOT NOW)");
                t.Tocca("(NOT NOW)");
                t.AttendiChe(x => t.Server.Prenotazioni().Count == 1);
                var p = t.Server.Prenotazioni()[0];
                // An unpaid booking keeps the total in cents in Pgt (12.00 gives 1200), zero in
                // Pge and no intent id in Pgi.
                Assert.Equal("PagamentoNonEffettuato", p.TipoRichiestaStripe);
                Assert.Equal(1200, p.Pgt);
                Assert.Equal(0, p.Pge);
                Assert.Null(p.Pgi);

                // 10.25 less 20 % is 8.20, though 8.2 * 100 falls a hair short of 820 in binary (read again on resume)
                t.Server.ImpostaNegozio(n => n.ServizioIn(0).Prezzo = 10.25);
                t.Do("sleep");
                t.Do("resume");
                t.Do("wait 5");
                t.Do("tab 1");
                // 09:00 of that Saturday is taken by the booking above, so 10:00 is used.
                Prenota(t, Sabato(), "Marco", "10:00");
                Assert.Contains("€.8.20", t.Attendi("Do you want to pay now?"));
                t.Tocca("(NOT NOW)");
                t.AttendiChe(x => t.Server.Prenotazioni().Count == 2);
                // 8.20 must be stored as 820 cents; truncating 8.2 × 100 would give 819.
                Assert.Equal(820, t.Server.Prenotazioni().Single(x => x.Inizio.Hour == 10).Pgt);
            }
        }

        [Fact]
        public void J50_TheMenuTileSavesACardThroughStripeAndTheBookingIsPaidWithIt()
        {
            var stripe = new FintoStripe();
            using (var t = new Telefono())
            {
                try
                {
                    Griglia(t);
                    // StripeConfiguration.StripeClient is global to the test process. Routing it
                    // through FintoStripe sends every Stripe call the app makes to the fake, and
                    // finally sets it back to null so later tests see no Stripe client.
                    StripeConfiguration.StripeClient = new StripeClient("pk_test_salonedemo", httpClient: new SystemNetHttpClient(new HttpClient(stripe)));
                    t.Do("tab 5");
                    t.Tocca("imposta_pagamenti.png");
                    t.Attendi("(Card number)");
                    // The number is typed with spaces; the recorded form body shows it sent as
                    // sixteen plain digits.
                    Carta(t, "4242 4242 4242 4242", "12");
                    t.Attendi("The credit card was added successfully");
                    var mario = Mario(t);
                    // The server stores the fake's ids for the user, together with the last four
                    // digits the fake took from the posted number.
                    Assert.Equal(new[] { "cus_finto", "4242", "pm_finto" }, new[] { mario.StripeClienteId, mario.Carta, mario.PaymentMethodId });
                    // The three calls come in this order: the payment method is created for the
                    // connected account, then the customer is created, then the method is
                    // attached.
                    Assert.StartsWith("POST /v1/payment_methods acct_salonedemo ", stripe.Richieste[0]);
                    Assert.Contains("card[number]=4242424242424242", stripe.Richieste[0]);
                    Assert.Contains("customers", stripe.Richieste[1]);
                    Assert.Contains("attach", stripe.Richieste[2]);
                    t.Tocca("(OK)");

                    t.Do("tab 1");
                    Prenota(t, Sabato(), "Marco");
                    t.Attendi("email address to receive payment receipts");
                    t.Tocca("entry", "type", "mario@example.it");
                    t.Tocca("(OK)");
                    // the card asks for authentication, which the web view leaves unfinished: not booked
                    stripe.Autenticazione = true;
                    PagaTuttoConCarta(t);
                    // The fake's redirect URL is shown; after OK the app reports payment issues
                    // and stores no booking.
                    t.Attendi("https://hooks.stripe.example/3ds");
                    t.Tocca("(OK)");
                    t.Attendi("Payment issues");
                    t.Tocca("(OK)");
                    Assert.Empty(t.Server.Prenotazioni());
                    // With authentication off, the intent comes back as requires_capture with the
                    // amount sent, and the booking is stored.
                    stripe.Autenticazione = false;
                    Prenota(t, Sabato(), "Marco");
                    PagaTuttoConCarta(t);
                    t.AttendiChe(x => t.Server.Prenotazioni().Count == 1);
                    var p = t.Server.Prenotazioni()[0];
                    // Pgt and Pge both hold the 1500 cents of the total paid, while Pgi and Pgm
                    // hold the fake's intent and method ids.
                    Assert.Equal(new object[] { "Pagamento", "pi_finto", "pm_finto", 1500.0, 1500.0, 4.0 }, new object[] { p.TipoRichiestaStripe, p.Pgi, p.Pgm, p.Pgt, p.Pge, p.Pgs });
                    string intento = stripe.Richieste.Last();
                    Assert.StartsWith("POST /v1/payment_intents acct_salonedemo ", intento);
                    // The intent is created for manual capture and tied to the saved customer and
                    // method, with the receipt mail and metadata naming the account and the type.
                    foreach (string x in new[] { "amount=1500", "capture_method=manual", "customer=cus_finto", "payment_method=pm_finto", "receipt_email=mario@example.it", "metadata[Account]=mario", "metadata[Tipo]=Saldo" })
                        Assert.Contains(x, intento);
                }
                finally
                {
                    StripeConfiguration.StripeClient = null;
                }
            }
        }

        [Fact]
        public void TheCardPageChecksWhatIsTypedFailsWithoutStripeAndTheTileRefusesWhenEveryDayIsCash()
        {
            using (var t = new Telefono())
            {
                Griglia(t);
                t.Do("tab 5");
                t.Tocca("imposta_pagamenti.png");
                t.Attendi("(Card number)");
                // Month 13 is rejected on the phone before any Stripe call is made.
                Carta(t, "4242424242424242", "13");
                t.Attendi("Please enter a valid expiration month");
                t.Tocca("(OK)");
                // With the month corrected the add still fails, because the global client is not
                // set in this test.
                t.Tocca("(Expiry date MM)", "type", "12");
                t.Tocca("(Add a card)");
                t.Attendi("Error: check the card");
                t.Tocca("(OK)");
                t.Tocca("(CANCEL)");
                Assert.Equal("", Mario(t).PaymentMethodId);

                // the shop turns every day to cash while the menu is open; the app signs in again on resume
                t.Server.ImpostaNegozio(n => n.MetodoPag = Enumerable.Repeat(1, 7).ToArray());
                t.Do("sleep");
                t.Do("resume");
                t.Do("wait 5");
                // The tile is still on screen after resume, but tapping it now shows a refusal.
                t.Tocca("imposta_pagamenti.png");
                t.Attendi("In-app payments are not active yet");
                t.Tocca("(OK)");
                t.Do("tab 1");
                t.Do("tab 5");
                // the menu sets its tiles on the main thread after its own wait for the sign-in
                t.AttendiChe(s => !s.Contains("SET PAYMENTS"));
            }
        }

        /// <summary>On the payment page: the whole amount, PAY on the confirmation, then the saved card.</summary>
        internal static void PagaTuttoConCarta(Telefono t)
        {
            // Each tap waits for its button first, because the pages open one after another. A
            // saved card is needed; without one the icon opens the setup page, as the first test
            // shows.
            t.Attendi("(PAY TOTAL)");
            t.Tocca("(PAY TOTAL)");
            t.Attendi("Proceed with the payment");
            t.Tocca("(PAY)");
            t.Attendi("Payment method");
            t.Tocca("carta_eng.png");
        }

        /// <summary>Signs in as mario and picks Taglio uomo: the grid shows.</summary>
        internal static void Griglia(Telefono t)
        {
            // on a first start the app opens the account choice by itself once it has asked the server
            try { t.Attendi("EXISTING ACCOUNT", 15); }
            catch (TimeoutException) { }
            // A timeout while waiting for the account choice is swallowed and t.Griglia goes on,
            // so a start that skips that screen is also accepted.
            t.Griglia();
        }

        internal static DateTime Sabato()
        {
            // Days to the next Saturday are (6 − today + 7) % 7; e.g. on a Wednesday (3) this is
            // 3, while on a Saturday it is 0, which becomes 7 so today is never returned.
            int giorni = ((int)DayOfWeek.Saturday - (int)DateTime.Today.DayOfWeek + 7) % 7;
            return DateTime.Today.AddDays(giorni == 0 ? 7 : giorni);
        }

        /// <summary>Taps the operator's 09:00 of the day on the grid, says no to a "pick another day" hint, books with the 1-hour reminder.</summary>
        internal static void Prenota(Telefono t, DateTime giorno, string operatore, string ora = "09:00")
        {
            // The day header is matched in en-GB short form, upper-cased, and the wait returns the
            // whole screen text.
            string s = t.Attendi(giorno.ToString("ddd dd MMM", new CultureInfo("en-GB")).ToUpper());
            // Searching for the operator only after that header picks that operator's column for
            // this day, not one from an earlier day.
            int i = s.IndexOf(operatore, s.IndexOf(giorno.ToString("ddd dd MMM", new CultureInfo("en-GB")).ToUpper()));
            // From the operator's column onward, the first "[n] HH:MM" with the wanted time gives
            // the number to tap.
            t.Do("tap " + Regex.Match(s.Substring(i), @"\[(\d+)\] " + ora).Groups[1].Value);
            string titolo = giorno.ToString("dddd d MMMM", new CultureInfo("en-GB")).ToUpper();
            // The booking popup is titled with the long day form, so the wait accepts either that
            // title or the hint suggesting another day.
            s = t.AttendiChe(x => x.Contains("Pick another day") || x.Contains(titolo));
            if (s.Contains("Pick another day"))
            {
                t.Tocca("(NO)");
                t.Attendi(titolo);
            }
            // BOOK then asks for a reminder, and the 1-hour choice is always taken.
            t.Tocca("(BOOK)");
            t.Attendi("1 HOUR EARLIER");
            t.Tocca("1 HOUR EARLIER");
        }

        static void Carta(Telefono t, string numero, string mese)
        {
            t.Tocca("(Card number)", "type", numero);
            t.Tocca("(Expiry date MM)", "type", mese);
            // The expiry year is three years after the current one, so it is never in the past.
            t.Tocca("(Expiry date YYYY)", "type", (DateTime.Today.Year + 3).ToString());
            t.Tocca("(Cvc)", "type", "123");
            t.Tocca("(Add a card)");
        }

        /// <summary>
        /// First throws if the server has no client with that username.
        /// </summary>
        static BookingServer.Cliente Mario(Telefono t) => t.Server.Clienti().First(c => c.Username == "mario");

        /// <summary>Stripe's API as far as the app uses it: records each request (path, connected account, form body) and answers it.</summary>
        sealed class FintoStripe : HttpMessageHandler
        {
            /// <summary>
            /// Each entry is the method, the decoded path and query, the account and the decoded
            /// body. Tests assert on their order, and entries are appended under a lock in arrival
            /// order.
            /// </summary>
            public readonly List<string> Richieste = new List<string>();
            /// <summary>
            /// The LAST4 marker in this reply is replaced with the last digits of the most recent
            /// card number posted.
            /// </summary>
            const string Metodo = "{\"id\":\"pm_finto\",\"object\":\"payment_method\",\"type\":\"card\",\"card\":{\"brand\":\"visa\",\"last4\":\"LAST4\",\"exp_month\":12,\"exp_year\":2030}}";
            /// <summary>
            /// Empty until a card number has been posted.
            /// </summary>
            string last4 = "";
            /// <summary>
            /// When set, creating a payment intent answers with a required redirect instead of an
            /// authorised intent.
            /// </summary>
            public bool Autenticazione;

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage r, CancellationToken c)
            {
                // The body is URL-decoded so that assertions can match keys such as card[number]
                // with literal brackets.
                string corpo = r.Content == null ? "" : WebUtility.UrlDecode(await r.Content.ReadAsStringAsync());
                // Without a Stripe-Account header the account field is empty, and the entry ends
                // with the path followed by two spaces.
                string conto = r.Headers.TryGetValues("Stripe-Account", out var v) ? v.First() : "";
                string via = r.RequestUri.AbsolutePath;
                lock (Richieste)
                    Richieste.Add(r.Method + " " + WebUtility.UrlDecode(r.RequestUri.PathAndQuery) + " " + conto + " " + corpo);
                // e.g. a posted 4242424242424242 sets last4 to "4242", which stays until another
                // number is posted.
                Match numero = Regex.Match(corpo, @"card\[number\]=(\d+)");
                if (numero.Success)
                    last4 = numero.Groups[1].Value.Substring(numero.Groups[1].Value.Length - 4);
                // Replies are chosen by path, and the first match wins. The order is: customers,
                // anything under payment_methods (create and attach), the charge search (page 2
                // when the query has page=), any balance transaction, intent creation with or
                // without authentication, and reading pi_finto.
                string json = via == "/v1/customers" ? "{\"id\":\"cus_finto\",\"object\":\"customer\"}"
                    : via.StartsWith("/v1/payment_methods") ? Metodo.Replace("LAST4", last4)
                    : via == "/v1/charges/search" ? Addebiti(r.RequestUri.Query.Contains("page=") ? 11 : 1)
                    : via.StartsWith("/v1/balance_transactions/") ? "{\"id\":\"txn_finto\",\"object\":\"balance_transaction\",\"fee\":54,\"net\":2146}"
                    : via == "/v1/payment_intents" && Autenticazione ? "{\"id\":\"pi_finto\",\"object\":\"payment_intent\",\"status\":\"requires_action\",\"next_action\":{\"type\":\"redirect_to_url\",\"redirect_to_url\":{\"url\":\"https://hooks.stripe.example/3ds\"}}}"
                    : via == "/v1/payment_intents" ? "{\"id\":\"pi_finto\",\"object\":\"payment_intent\",\"status\":\"requires_capture\",\"amount\":" + Regex.Match(corpo, @"amount=(\d+)").Groups[1].Value + "}"
                    : via == "/v1/payment_intents/pi_finto" ? "{\"id\":\"pi_finto\",\"object\":\"payment_intent\",\"status\":\"requires_payment_method\"}"
                    : null;
                // Any other path gets a 404 with a Stripe-shaped error body.
                return new HttpResponseMessage(json == null ? HttpStatusCode.NotFound : HttpStatusCode.OK)
                {
                    Content = new StringContent(json ?? "{\"error\":{\"type\":\"invalid_request_error\",\"message\":\"Unrecognized request URL\"}}", Encoding.UTF8, "application/json")
                };
            }

            /// <summary>A page of mario's charges from the n-th: ten, and then the last two, the last of them refunded by 5.00.</summary>
            static string Addebiti(int n)
            {
                // Page 1 holds charges 1 to 10 and page n holds charges n and n+1, so with n = 11
                // these are 11 and 12. Charge i is 1000 + 100·i cents, so charge 12 is 2200 with
                // 500 refunded, and its metadata price is 10 + i.
                var righe = Enumerable.Range(n, n == 1 ? 10 : 2).Select(i => "{\"id\":\"ch_" + i + "\",\"object\":\"charge\",\"amount\":" + (1000 + i * 100) + ",\"amount_captured\":" + (1000 + i * 100)
                    + ",\"amount_refunded\":" + (i == 12 ? 500 : 0) + ",\"captured\":true,\"created\":" + (1750000000 + i * 86400) + ",\"currency\":\"eur\",\"status\":\"succeeded\",\"payment_method\":\"pm_finto\",\"balance_transaction\":\"txn_finto\","
                    + "\"payment_method_details\":{\"type\":\"card\",\"card\":{\"brand\":\"visa\",\"last4\":\"4242\",\"exp_month\":12,\"exp_year\":2030}},"
                    + "\"metadata\":{\"Ver\":\"1\",\"Account\":\"mario\",\"Tipo\":\"Saldo\",\"Operatore\":\"Marco\",\"Servizio\":\"Taglio uomo\",\"Orario\":\"" + i + "/06 09:00\",\"Sconto\":\"Nessuno\",\"Prezzo\":\"" + (10 + i) + ".00\"}}");
                // Only page 1 reports has_more, with next_page pagina2, which the app sends back
                // as page=.
                return "{\"object\":\"search_result\",\"url\":\"/v1/charges/search\",\"has_more\":" + (n == 1 ? "true,\"next_page\":\"pagina2\"" : "false") + ",\"data\":[" + string.Join(",", righe) + "]}";
            }
        }

        [Fact]
        public void J51_ThePaymentListOffersTheSetupFirstIsEmptyWithoutStripeAndPagesOnToADetailsPage()
        {
            var stripe = new FintoStripe();
            using (var t = new Telefono())
            {
                try
                {
                    Griglia(t);
                    t.Do("tab 5");
                    t.Tocca("image pagamenti.png");
                    // With no Stripe customer for the user, the payments tile only offers the
                    // setup.
                    t.Attendi("You have not set up your payment method yet");
                    t.Tocca("(CANCEL)");

                    // with a Stripe customer (read at the next sign-in) the list opens; Stripe cannot be reached
                    t.Server.ImpostaNegozio(n => n.ClienteDi("mario").StripeClienteId = "cus_finto");
                    t.Do("sleep");
                    t.Do("resume");
                    t.Do("wait 5");
                    t.Tocca("image pagamenti.png");
                    t.Attendi("PAYMENT LIST");
                    // With the global Stripe client null, the list shows no rows after three
                    // seconds.
                    string s = t.Do("wait 3");
                    Assert.DoesNotContain("Balance", s);
                    t.Tocca("(OK)");

                    // ten charges a page: the grown list scrolls on to the second page
                    StripeConfiguration.StripeClient = new StripeClient("pk_test_salonedemo", httpClient: new SystemNetHttpClient(new HttpClient(stripe)));
                    t.Tocca("image pagamenti.png");
                    s = t.Attendi("12/06 09:00");
                    // There are twelve rows, ten from the first page and two from the second, each
                    // with a Balance entry.
                    Assert.Equal(12, Regex.Matches(s, @"\[\d+\] Balance").Count);
                    foreach (string x in new[] { "Marco", "Taglio uomo", "eur 11.00", "Refunded eur 5.00", "eur 22.00" })
                        Assert.Contains(x, s);
                    // Exactly two searches are made with limit 10, and the second carries the
                    // next_page token.
                    Assert.Equal(new[] { "GET /v1/charges/search?limit=10&query=metadata['Account']:\"mario\" acct_salonedemo ",
                        "GET /v1/charges/search?limit=10&page=pagina2&query=metadata['Account']:\"mario\" acct_salonedemo " }, stripe.Richieste);

                    // Index 11 is the twelfth row, charge 12.
                    t.Do("tap " + Regex.Matches(s, @"\[(\d+)\] Balance")[11].Groups[1].Value);
                    // The details come from the balance transaction: the fee of 54 cents shows as
                    // EUR 0.54 and the net of 2146 as EUR 21.46, next to the 22.00 amount marked
                    // refunded.
                    s = t.Attendi("EUR 0.54");
                    foreach (string x in new[] { "EUR 22.00  Refunded", "mario", "visa **** 4242", "EUR 21.46", "succeeded", "pm_finto", "12/2030" })
                        Assert.Contains(x, s);
                    t.Tocca("(OK)");
                    // OK returns to the list, which still shows the refund.
                    t.Attendi("Refunded eur 5.00");
                }
                finally
                {
                    StripeConfiguration.StripeClient = null;
                }
            }
        }
    }
}
