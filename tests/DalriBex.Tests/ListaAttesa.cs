/*
 * Tests for the waiting list and the Appointments tab. Helpers first seed the server through
 * Telefono.Server (full days, bookings, payments, customer data). They then bring the app to a
 * known screen, and the tests tap and assert on both the screen text and the server's records. The
 * balance test swaps Stripe's global client for a handler with fixed replies and restores it in a
 * finally block, because that setting is process-wide.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace DalriBex.Tests
{
    // Issue 9: the waiting list (J42, J43) and my bookings (J44-J48)
    public class ListaAttesa
    {
        /// <summary>
        /// Searching from tomorrow means the result is 1 to 7 days ahead and never today.
        /// </summary>
        static DateTime Prossimo(DayOfWeek giorno)
        {
            DateTime d = DateTime.Today.AddDays(1);
            while (d.DayOfWeek != giorno)
                d = d.AddDays(1);
            return d;
        }

        // Giulia works 09:00-13:00 on Saturdays: eight half-hour cuts fill her day
        static void RiempiSabatoDiGiulia(Telefono t)
        {
            DateTime sabato = Prossimo(DayOfWeek.Saturday);
            // Starts at 09:00, 09:30 … 12:30, so the last cut ends at 13:00.
            for (int i = 0; i < 8; i++)
                Assert.Equal("OK", t.Server.AggiungiPrenotazione("luigi", "Giulia", sabato.AddHours(9).AddMinutes(30 * i), 0));
        }

        [Fact]
        public void AFullDaysTileQueuesAMorningRequestAndTheRequestsPageListsAndDeletesIt()
        {
            using (var t = new Telefono())
            {
                RiempiSabatoDiGiulia(t);
                t.Griglia();
                t.Attendi("FULL");
                t.Tocca("FULL");
                t.Tocca("MORNING");
                var r = t.Server.ListaAttesa().Single();
                // Periodo 1 is what MORNING records. The whole-day request in the fitness test
                // records 0.
                Assert.Equal(("mario", "Giulia", 1, 0, Prossimo(DayOfWeek.Saturday)), (r.Username, r.Operatore, r.Periodo, r.Servizio, r.Giorno));
                string schermo = t.Attendi("Account:");
                Assert.Contains("Giulia", schermo);
                Assert.Contains("Taglio uomo", schermo);

                // J43: delete it; the emptied list goes back to the grid
                t.Tocca("cestino.png");
                t.Tocca("YES");
                // Waits until the Timetable tab is selected and the request page is gone, because
                // the emptied list returns to the grid.
                t.AttendiChe(s => s.Contains("*1 Timetable*") && !s.Contains("Account:"));
                Assert.Empty(t.Server.ListaAttesa());

                // the server cannot be reached: the request says it failed
                t.Server.Ferma();
                t.Tocca("FULL");
                t.Tocca("MORNING");
                t.Attendi("Error, please try again");
            }
        }

        [Fact]
        public void TheFitnessAppQueuesAWholeDayRequestAtOnce()
        {
            using (var t = new Telefono(true, "--package", "com.zenrevio.fitnesstime"))
            {
                RiempiSabatoDiGiulia(t);
                // a gym: the shop is picked by country, region and province
                t.Server.ImpostaNegozio(n => n.Tipo = 4);
                t.ScegliAccount("EXISTING ACCOUNT", 5);
                foreach (string voce in new[] { "Italia", "Piemonte", "Verbania", "Salone Demo" })
                {
                    t.Attendi(voce);
                    // Each level is awaited and given a pause before the tap that opens the next.
                    t.Do("wait 1");
                    t.Tocca(voce);
                }
                t.Tocca("(Username)", "type", "mario");
                t.Tocca("(Password)", "type", "mario123");
                t.Tocca("(LOGIN)");
                t.Attendi("CHOOSE A SERVICE");
                t.Tocca("Taglio uomo");
                t.Attendi("FULL");
                t.Tocca("FULL");
                t.Attendi("Account:");
                // Tapping FULL queues at once, with no period chosen, so Periodo is 0.
                Assert.Equal(0, t.Server.ListaAttesa().Single().Periodo);
            }
        }

        /// <summary>
        /// Signs in, picks Taglio uomo and returns the Appointments screen text once "Account:"
        /// appears, the screen the app turns to when bookings exist.
        /// </summary>
        static string Prenotazioni(Telefono t)
        {
            t.Accedi();
            t.Attendi("CHOOSE A SERVICE");
            t.Tocca("Taglio uomo");
            // with bookings the app turns to the Appointments tab by itself
            t.Attendi("*2 Appointments");
            return t.Attendi("Account:");
        }

        [Fact]
        public void TheAppointmentsTabListsTheBookingsOfEveryLocalAccountAndRefreshesFromTheEmptyState()
        {
            using (var t = new Telefono())
            {
                DateTime martedi = Prossimo(DayOfWeek.Tuesday);
                // The second account is activated on the server so it can sign in.
                t.Server.AttivaCliente("luigi");
                t.Accedi();
                t.Attendi("CHOOSE A SERVICE");
                t.Tocca("Taglio uomo");
                t.Attendi("image Marco.jpg");
                t.Do("tab 2");
                t.Attendi("No appointments available");
                t.Do("tab 4");
                t.Accedi("luigi", "luigi123");
                t.Attendi("Set your date of birth");
                // The second account's first sign-in raises the birth-date prompt, which must be
                // dismissed.
                t.Tocca("(NOT NOW)");
                Assert.Equal("OK", t.Server.AggiungiPrenotazione("mario", "Marco", martedi.AddHours(9), 0));
                // Service index 1 appears on screen as Taglio donna.
                Assert.Equal("OK", t.Server.AggiungiPrenotazione("luigi", "Giulia", martedi.AddHours(10), 1));
                t.Do("tab 2");
                // The bookings were added after the empty state was shown, so only REFRESH brings
                // them in.
                t.Tocca("(REFRESH)");
                string schermo = t.AttendiChe(s => s.Contains("luigi") && s.Contains("mario") && s.Contains("Taglio donna"));
                Assert.Contains("Points 30", schermo);
            }
        }

        [Fact]
        public void CancellingAFutureBookingRemovesItsRowAndReminderAndFreesTheSlot()
        {
            using (var t = new Telefono())
            {
                // booked through the app, so that it has a calendar reminder
                t.Griglia();
                t.Tocca("] 09:00");
                t.Tocca("(BOOK)");
                t.Attendi("HOUR EARLIER");
                // This reminder choice makes the app write a calendar entry, which must be deleted
                // on cancelling.
                t.Tocca("1 HOUR EARLIER");
                t.Attendi("Account:");
                // The booked time is read back from the server rather than recomputed from the
                // tapped slot.
                DateTime martedi = t.Server.Prenotazioni().Single().Inizio;
                t.Tocca("(DELETE)");
                t.Tocca("(YES)");
                // the emptied list turns back to the grid, where the slot is free again
                t.AttendiChe(s => s.Contains("*1 Timetable*") && DalriBex.Tests.Prenotazioni.Colonna(s, martedi, "Marco").Contains("] 09:00"));
                Assert.Empty(t.Server.Prenotazioni());
                // The log line names the deleted reminder by its booking time, as dd/MM/yyyy
                // HH:mm.
                Assert.Contains(t.Phone.Lines, l => l.Contains("calendar deletes") && l.Contains(martedi.ToString("dd/MM/yyyy HH:mm")));
            }
        }

        [Fact]
        public void APastBookingIsRefusedAndAPaidWeekdayShowsTheRefundNoticeBeforeCancelling()
        {
            using (var t = new Telefono())
            {
                // The Tuesday a week after the next one, at 09:00.
                DateTime martedi = Prossimo(DayOfWeek.Tuesday).AddDays(7).AddHours(9);
                t.Server.ImpostaNegozio(n =>
                {
                    n.MetodoPag = new[] { 7, 7, 7, 2, 7, 7, 7 };
                    // Starts at today's midnight, already past, so this booking gives the first
                    // DELETE row its refusal.
                    n.Prenotazioni.Add(new BookingServer.Prenotazione { Username = "mario", Inizio = DateTime.Today, Operatore = "Marco", Durata = 30 });
                    // paid on a Wednesday, whose refund keeps Stripe's fee
                    n.Prenotazioni.Add(new BookingServer.Prenotazione { Username = "mario", Inizio = Prossimo(DayOfWeek.Wednesday).AddDays(14).AddHours(9), Operatore = "Marco", Durata = 30, Pgt = 1500, Pge = 1500, Ptr = "txn_finto" });
                });
                Assert.Equal("OK", t.Server.AggiungiPrenotazione("mario", "Marco", martedi, 0));
                Prenotazioni(t);
                Assert.Contains("You cannot delete a past booking", t.Tocca("(DELETE)"));
                t.Tocca("(OK)");
                // Finds the second screen row with "(DELETE)", taps the number between its
                // brackets and confirms. ElementAt(1) throws if fewer than two such rows are
                // shown.
                Action seconda = () =>
                {
                    string riga = t.Phone.Screen().Split('\n').Where(r => r.Contains("(DELETE)")).ElementAt(1);
                    t.Do("tap " + riga.Substring(riga.IndexOf('[') + 1, riga.IndexOf(']') - riga.IndexOf('[') - 1));
                    t.Tocca("(YES)");
                };
                // The first call removes the unpaid Tuesday booking, as the asserts below check,
                // which leaves two rows.
                seconda();
                t.Attendi("no amount will be charged");
                t.Tocca("(YES)");
                t.AttendiChe(s => s.Split('\n').Count(r => r.Contains("(DELETE)")) == 2);
                Assert.DoesNotContain(t.Server.Prenotazioni(), p => p.Inizio == martedi);

                // the fee cannot be read without Stripe: the paid booking stays
                seconda();
                // This test sets no Stripe client, so reading the fee fails and the booking is
                // kept.
                t.Attendi("Error 1001");
                t.AttendiChe(s => s.Split('\n').Count(r => r.Contains("(DELETE)")) == 2);
                Assert.Equal(2, t.Server.Prenotazioni().Count);
            }
        }

        [Fact]
        public void AChatLineOnABookingGoesToTheShopAndTheThreadShowsBothSides()
        {
            using (var t = new Telefono())
            {
                DateTime martedi = Prossimo(DayOfWeek.Tuesday).AddHours(9);
                t.Server.AggiungiPrenotazione("mario", "Marco", martedi, 0);
                t.Server.NotaNegozio("Marco", martedi, "Ciao Mario, a domani");
                Assert.Contains("Ciao Mario, a domani", Prenotazioni(t));
                // an empty message is not sent
                Assert.Contains("Please type a message!", t.Tocca("send.png"));
                t.Tocca("(OK)");
                t.Tocca("(Send a message)", "type", "Can I come earlier?");
                t.Tocca("send.png");
                t.Attendi("] Can I come earlier?");
                string nota = t.Server.Prenotazioni().Single().Nota;
                // The note holds the thread in order: the shop's line with Cliente 0, then the
                // customer's with Cliente 1. The "?" is escaped for the regex.
                Assert.Matches("\"Cliente\":0,\"NotaChat\":\"Ciao Mario, a domani\".*\"Cliente\":1,\"NotaChat\":\"Can I come earlier\\?\"", nota);
            }
        }

        [Fact]
        public void TheFuneralDetailsOfAnExpiredTimeBookingAreEditedAndSaved()
        {
            // the dormevia build carries its own shop key and honours the ExpiredTime licence
            using (var t = new Telefono(true, "--package", "com.dormevia.services"))
            {
                // TipoLicenza 1 is set together with the build's own key.
                t.Server.ImpostaNegozio(n => { n.Key = "SHOP_KEY_PLACEHOLDER_5"; n.TipoLicenza = 1; });
                t.Server.AggiungiPrenotazione("mario", "Marco", Prossimo(DayOfWeek.Tuesday).AddHours(9), 0, "{\"LuogoRitrovo\":\"Piazza Ranzoni\",\"NomeDefunto\":\"Aldo Bianchi\"}");
                // a booking whose details are not filled in yet has an empty note
                t.Server.AggiungiPrenotazione("mario", "Giulia", Prossimo(DayOfWeek.Tuesday).AddHours(10), 0);
                DalriBex.Tests.Prenotazioni.AccediDormevia(t);
                t.Attendi("Piazza Ranzoni");
                // The typed "/" is stored as "-", as the assert below shows.
                t.Tocca("Piazza Ranzoni", "type", "Sagrato/Duomo");
                t.Tocca("(SAVE NOTE)");
                t.Attendi("Note modified");
                string nota = t.Server.Prenotazioni().Single(x => x.Operatore == "Marco").Nota;
                Assert.Contains("\"LuogoRitrovo\":\"Sagrato-Duomo\"", nota);
                Assert.Contains("Aldo Bianchi", nota);
            }
        }

        // J48: two Saturday bookings of 15.00 (Saturday takes payments in the seed): Marco's unpaid, Giulia's with a 4.50 deposit
        static void Saldi(Telefono t, string clienteStripe)
        {
            DateTime sabato = Prossimo(DayOfWeek.Saturday).AddHours(9);
            t.Server.AggiungiPrenotazione("mario", "Marco", sabato, 0);
            t.Server.AggiungiPrenotazione("mario", "Giulia", sabato, 0);
            t.Server.ImpostaNegozio(n =>
            {
                foreach (var p in n.Prenotazioni)
                    (p.Pgt, p.Pge, p.Pgi) = (1500, p.Operatore == "Marco" ? 0 : 450, "pi_acconto");
                var mario = n.ClienteDi("mario");
                (mario.StripeClienteId, mario.PaymentMethodId, mario.EmailRicevute) = (clienteStripe, "pm_finto", "mario@example.it");
            });
            Prenotazioni(t);
        }

        /// <summary>Stripe as the balance uses it: the deposit's payment intent with its card, and a new authorised one.</summary>
        sealed class StripeSaldo : HttpMessageHandler
        {
            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage r, CancellationToken c)
            {
                // A path ending in /pi_acconto gets the deposit intent with its card; any other
                // request gets a new intent with status requires_capture.
                string json = r.RequestUri.AbsolutePath.EndsWith("/pi_acconto")
                    ? "{\"id\":\"pi_acconto\",\"latest_charge\":{\"id\":\"ch_1\",\"payment_method_details\":{\"card\":{\"last4\":\"4242\",\"exp_month\":12,\"exp_year\":2030}}}}"
                    : "{\"id\":\"pi_saldo\",\"status\":\"requires_capture\"}";
                return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(json, Encoding.UTF8, "application/json") });
            }
        }

        [Fact]
        public void TheBalanceIsPaidOnThePaymentPageWhenNothingIsPaidAndWithTheDepositsCardOtherwise()
        {
            using (var t = new Telefono())
            {
                Saldi(t, "cus_finto");
                try
                {
                    // Set after Saldi, so only the payment steps below use the handler.
                    global::Stripe.StripeConfiguration.StripeClient = new global::Stripe.StripeClient("pk_test_salonedemo", httpClient: new global::Stripe.SystemNetHttpClient(new HttpClient(new StripeSaldo())));
                    // nothing paid on Marco's: the payment page for the whole balance
                    t.Tocca("(COMPLETE THE PAYMENT €.15.00)");
                    Pagamenti.PagaTuttoConCarta(t);
                    t.Attendi("Payment made");
                    t.Tocca("(OK)");
                    // Giulia's deposit was paid by card: the server charges the rest to it
                    t.Tocca("(COMPLETE THE PAYMENT €.10.50)");
                    // The card's last four digits and expiry come from the handler's deposit
                    // reply.
                    Assert.Contains("€.10.50", t.Attendi("using Carta **** 4242 Scadenza 12/2030 ?"));
                    t.Tocca("(YES)");
                    t.Attendi("Payment made");
                }
                finally
                {
                    // The client is global, so it is reset even if an assert fails, leaving later
                    // tests unaffected.
                    global::Stripe.StripeConfiguration.StripeClient = null;
                }
                // Sorted by operator, index 0 is Giulia's booking and index 1 is Marco's.
                var p = t.Server.Prenotazioni().OrderBy(x => x.Operatore).ToList();
                Assert.Equal((1500.0, 1500.0, "pi_acconto", null), (p[0].Pgt, p[0].Pge, p[0].Pgi, p[0].Ptr));
                Assert.Equal((1500.0, 1500.0, "pi_saldo"), (p[1].Pgt, p[1].Pge, p[1].Pgi));
                // Only the first characters of the transaction id are fixed.
                Assert.StartsWith("txn_", p[1].Ptr);
            }
        }

        [Fact]
        public void WithoutAStripeCustomerTheServerRefusesTheBalanceOnTheDepositsCard()
        {
            using (var t = new Telefono())
            {
                Saldi(t, "");
                // Stripe cannot be reached, so the card stays unnamed
                t.Tocca("(COMPLETE THE PAYMENT €.10.50)");
                // The card description is empty, so two spaces stand around it.
                t.Attendi("Proceed with the settlement of the payment using  ?");
                t.Tocca("(YES)");
                t.Attendi("Nessuna carta salvata");
                t.Tocca("(OK)");
                // Sorted by operator, Giulia's booking still holds 450 and Marco's 0, so nothing
                // was charged.
                Assert.Equal(new double?[] { 450, 0 }, t.Server.Prenotazioni().OrderBy(x => x.Operatore).Select(x => x.Pge));
                Assert.Contains("(COMPLETE THE PAYMENT €.10.50)", t.Phone.Screen());
            }
        }
    }
}
