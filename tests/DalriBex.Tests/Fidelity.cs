// Fidelity and friends (area 12): the points bar on the grid and its detail page, points kept by the
// server (doubled once on a double-points weekday, taken back on cancelling, the prize), the expiry
// warning, the friend code and the list of friends who registered with it.
using System;
using System.Linq;
using Xunit;

namespace DalriBex.Tests
{
    public class Fidelity
    {
        [Fact]
        public void J52_J53_TheBarShowsThePointsABookingAddsThemDoubledTheDetailListsItAndCancellingTakesThemBack()
        {
            using (var t = new Telefono())
            {
                Pagamenti.Griglia(t);
                string s = t.Attendi("Discount 20%");
                Assert.Contains("PLEASE PICK ANOTHER SERVICE TO GET THE AWARD", s);
                Assert.Contains("fidelitypuntidoppi.png", s);
                // Barra keeps only the text from the last "Fidelity" on, so 120 and 200 are
                // matched on the points bar and not elsewhere on the screen.
                Assert.Contains("120", Barra(s));
                Assert.Contains("200", Barra(s));

                Pagamenti.Prenota(t, Martedi(), "Marco");
                t.Attendi("Points 30");
                // The server records the 30 points as future points. The booking carries
                // PuntiDoppi, because Martedi always gives a Tuesday.
                Assert.Equal(30, t.Server.Punti("mario").FidelityPuntiFuturi);
                Assert.True(t.Server.Prenotazioni()[0].PuntiDoppi);
                t.Do("tab 1");
                // Waits for both changes, future points shown and the double-points image gone,
                // because they may not appear on the same refresh.
                s = t.AttendiChe(x => x.Contains("Future points") && !x.Contains("fidelitypuntidoppi.png"));
                Assert.Contains("30", Barra(s));

                t.Tocca("Fidelity");
                // 120 held plus 30 future makes 150, and 200 - 150 = 50.
                s = t.Attendi("You are missing 50 points to get the fidelity discount!");
                // The detail row formats the day with the English culture, for example "Tue 14/Jan
                // 09:00".
                Assert.Contains(Martedi().ToString("ddd dd/MMM", Inglese) + " 09:00", s);
                Assert.Contains("Taglio uomo", s);
                t.Tocca("(OK)");

                t.Do("tab 2");
                t.Tocca("(DELETE)");
                t.Attendi("DELETE YOUR APPOINTMENT");
                t.Tocca("(YES)");
                // Deletion goes through the server, so the test waits on the server list before
                // checking that the 30 points were taken back.
                t.AttendiChe(x => t.Server.Prenotazioni().Count == 0);
                Assert.Equal(0, t.Server.Punti("mario").FidelityPuntiFuturi);
                t.Do("tab 1");
                // With nothing booked, the bar returns to the discount line and drops the future
                // points.
                t.AttendiChe(x => x.Contains("Discount 20%") && !x.Contains("Future points"));
            }
        }

        [Fact]
        public void PointsAreDoubledOnlyOnceTheBookingReachingTheThresholdTakesThePrizeAndExpiringPointsAreWarnedOnceADay()
        {
            using (var t = new Telefono())
            {
                DateTime scadenza = DateTime.Today.AddDays(10);
                // The expiry is set ten days ahead on mario's customer record, before signing in,
                // so the warning appears when the grid first opens.
                t.Server.ImpostaNegozio(n => n.ClienteDi("mario").DataFidelity = scadenza);
                t.Accedi();
                t.Attendi("CHOOSE A SERVICE");
                t.Tocca("Taglio uomo");
                string s = t.Attendi("in order not to lose your fidelity points!");
                // The warning gives the expiry as day/month.
                Assert.Contains("Book by " + scadenza.ToString("dd/MM", Inglese), s);
                t.Tocca("switch off", "toggle");
                t.Tocca("(OK)");

                Pagamenti.Prenota(t, Martedi(), "Marco");
                t.Attendi("Points 30");
                t.Do("tab 1");
                Pagamenti.Prenota(t, Martedi().AddDays(7), "Marco");
                t.AttendiChe(x => t.Server.Prenotazioni().Count == 2);
                // Only the first booking is doubled: a Taglio uomo gives 15, which becomes 30 on
                // the first Tuesday, and the next Tuesday keeps 15.
                Assert.Equal(new[] { 30, 15 }, t.Server.Prenotazioni().Select(p => p.Punti));
                // Returning to the tab bar shows the second booking is finished before the next
                // tab is chosen.
                t.Attendi("tabs:");

                // Colore with Giulia: 40 points more reach the 200, so the day headers show the prize
                t.Do("tab 1");
                t.Tocca("select2.png");
                t.Attendi("CHOOSE A SERVICE");
                t.Tocca("Colore");
                // 120 + 30 + 15 + 40 = 205, at least 200, so the prize image appears before
                // booking.
                t.Attendi("fidelityriscuotipremio.png");
                Pagamenti.Prenota(t, Martedi(), "Giulia", "10:00");
                t.AttendiChe(x => t.Server.Prenotazioni().Count == 3);
                var f = t.Server.Punti("mario");
                // The prize date is the start of the booking that crossed the threshold, Tuesday
                // at 10:00.
                Assert.Equal(Martedi().AddHours(10), f.DataPremio);
                // 30 + 15 + 40 = 85 future points. The 120 already held are not counted here.
                Assert.Equal(85, f.FidelityPuntiFuturi);
                Assert.Equal(800, t.Server.Prenotazioni().Single(p => p.Operatore == "Giulia").Prm);
                t.AttendiChe(x => x.Contains("*2 Appointments") && x.Contains("Colore"));
                t.Do("tab 1");
                s = t.Attendi("120 / 200");
                // Once a prize is booked, the bar shows its day next to "120 / 200".
                Assert.Contains(Martedi().ToString("ddd dd/MM", Inglese), Barra(s));

                // a new start the same day does not warn again
                t.Riavvia();
                t.Attendi("BOOKINGS MADE", 30);
                t.Do("tab 1");
                t.Attendi("Discount 20%");
                // After the same-day restart, two seconds of waiting must show no expiry warning,
                // because the warning is given once a day.
                Assert.DoesNotContain("in order not to lose", t.Do("wait 2"));
            }
        }

        [Fact]
        public void J54_J55_TheFriendCodeIsMadeOnceAFriendRegisteringWithItJoinsTheListAndThePrizeShowsOnTheBookings()
        {
            using (var t = new Telefono())
            {
                Pagamenti.Griglia(t);
                t.Do("tab 5");
                t.Tocca("amici.png");
                string s = t.Attendi("Bring a friend");
                Assert.Contains("codice amico", s);
                // The code is read from the server. A value other than "0" shows one was made when
                // the page first opened.
                string codice = t.Server.Clienti().First(c => c.Username == "mario").CodiceAmico.ToString();
                Assert.NotEqual("0", codice);
                t.Tocca("(OK)");
                Assert.Contains(codice, t.Attendi(codice));

                t.Tocca("icon_clienti.png");
                t.Attendi("You have not referred a friend yet.");
                t.Tocca("(OK)");

                // a friend registers on this phone with a wrong code first, then with mario's
                t.Do("tab 4");
                t.Tocca("Add.png");
                t.Tocca("CREATE NEW ACCOUNT");
                t.Attendi("(Friend code (optional))");
                // Each field is found by its placeholder and filled. The friend code 111111 is
                // wrong on purpose.
                foreach (var campo in new[] { ("(Name)", "Anna"), ("(Surname)", "Bianchi"), ("(Cellphone number)", "3351112222"), ("(Email address)", "anna@example.it"),
                    ("(Username)", "anna"), ("(Password)", "anna123"), ("(Confirm password)", "anna123"), ("(Friend code (optional))", "111111") })
                    t.Tocca(campo.Item1, "type", campo.Item2);
                t.Do("toggle " + t.Numero("switch off"));
                t.Do("toggle " + t.Numero("switch off"));
                t.Tocca("(SAVE)");
                t.Attendi("Set your date of birth");
                t.Tocca("(NOT NOW)");
                // The wrong code is refused only after the birth-date prompt, and the form stays
                // open for the code to be retyped.
                t.Attendi("Il codice amico 111111 non è valido.");
                t.Tocca("(OK)");
                t.Tocca("(Friend code (optional))", "type", codice);
                t.Tocca("(SAVE)");
                t.Attendi("Set your date of birth");
                t.Tocca("(NOT NOW)");
                t.Attendi("Your registration is complete");
                t.Tocca("(OK)");
                t.Attendi("Do you want to set a profile picture?");
                t.Tocca("(NO)");
                // The new account stores the inviting code as text in PresentatoDa.
                Assert.Equal(codice, t.Server.Clienti().First(c => c.Username == "anna").PresentatoDa);

                // back to mario: the friend is in the list, waiting for a first service
                t.Do("tab 4");
                // Tapping mario on the Account tab switches the app back to that account.
                t.Tocca("mario");
                t.Attendi("Discount 20%");
                t.Do("tab 5");
                t.Tocca("icon_clienti.png");
                s = t.Attendi("Bianchi");
                Assert.Contains("Pending", s);
                // The friend counts in the total while still pending a first service.
                Assert.Matches(@"Total\s+1", s);
                t.Tocca("(OK)");

                Assert.Equal("OK", t.Server.AggiungiPrenotazione("mario", "Marco", Martedi().AddHours(10), 0));
                t.Do("tab 2");
                s = t.Attendi("Premio porta un amico:");
                // A booking for mario made after the referral shows the prize line with 5.
                Assert.Matches(@"Premio porta un amico:\s+5", s);
            }
        }

        /// <summary>The next open day: the shop is closed on Sundays and Mondays.</summary>
        static DateTime Martedi()
        {
            // Starts from tomorrow, so run on a Tuesday it returns the Tuesday a week on; the
            // result is never today.
            DateTime giorno = DateTime.Today.AddDays(1);
            while (giorno.DayOfWeek != DayOfWeek.Tuesday)
                giorno = giorno.AddDays(1);
            return giorno;
        }

        /// <summary>
        /// en-GB makes "ddd" and "MMM" give English abbreviations, whatever the test machine's
        /// culture is.
        /// </summary>
        static readonly System.Globalization.CultureInfo Inglese = new System.Globalization.CultureInfo("en-GB");

        /// <summary>
        /// If no "Fidelity" is on screen, LastIndexOf gives -1 and Substring throws.
        /// </summary>
        static string Barra(string schermo) => schermo.Substring(schermo.LastIndexOf("Fidelity"));
    }
}
