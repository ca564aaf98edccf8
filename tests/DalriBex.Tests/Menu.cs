/*
 * Exercises the app's Menu tab on a simulated phone. Each test opens a Telefono in a using block
 * and reaches the tab through Entra. It opens tiles with Riquadro, then checks the screen text,
 * the lines the phone logs for outside actions (dials, links, maps, shares) and the records held
 * by t.Server. Entra and Riquadro are internal, so the other test classes in the assembly can call
 * them. Some tests stop the app, edit its stored preferences and start it again, so the order of
 * steps inside a test matters.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace DalriBex.Tests
{
    public class Menu
    {
        /// <summary>Signs in as mario, picks a service and opens the Menu tab.</summary>
        internal static void Entra(Telefono t)
        {
            // Waiting for the VOUCHERS tile after switching to tab 5 makes sure the menu has drawn
            // its tiles before any Riquadro call looks for them.
            t.Griglia();
            t.Do("tab 5");
            t.Attendi("VOUCHERS");
        }

        /// <summary>Taps the view whose text is the line below its number (a Menu tile, a notification).</summary>
        internal static string Riquadro(Telefono t, string nome)
        {
            string[] righe = t.Attendi(nome).Split('\n');
            // FindIndex takes the first line containing the name, so the tile is found by its
            // first appearance in the returned screen text.
            int i = Array.FindIndex(righe, r => r.Contains(nome));
            // The pattern keeps the last bracketed number on the line above, one with no further
            // '[' after it; e.g. with a line "[12] ..." followed by "NOTIFICATIONS", the helper
            // sends "tap 12" and returns what Do returns.
            return t.Do("tap " + Regex.Match(righe[i - 1], @"\[(\d+)\][^\[]*$").Groups[1].Value);
        }

        [Fact]
        public void ItalianIsStoredForTheNextStartAndEnglishSwitchesNewPagesAndTheRequests()
        {
            using (var t = new Telefono())
            {
                Entra(t);
                Riquadro(t, "LANGUAGE");
                t.Tocca("(Italiano)");
                // Polling t.Server.Lingua until it reads "0" lets the restart happen only after
                // the choice has reached the server.
                t.AttendiChe(s => t.Server.Lingua == "0");
                t.Riavvia();
                // After the restart the Italian tab names show that the choice was kept on the
                // phone as well; the menu tile is now captioned LINGUA.
                Assert.Contains("tabs: *1 Orari*", t.Attendi("Marco"));
                t.Do("tab 5");
                t.Attendi("LINGUA");
                Riquadro(t, "LINGUA");
                t.Tocca("(English)");
                t.AttendiChe(s => t.Server.Lingua == "1");
                // the tiles were built in Italian; the vouchers page is built now
                Assert.Contains("LINGUA", t.Phone.Screen());
                // BUONI is the Italian caption still shown on the tile, while the page it opens is
                // built in English.
                Riquadro(t, "BUONI");
                t.Attendi("Voucher code");
            }
        }

        [Fact]
        public void NotificationsOpenTheirLinksClearTheBadgeAndDeleteAllOnlyAfterYes()
        {
            using (var t = new Telefono())
            {
                Entra(t);
                // The regex waits for the badge: the NOTIFICATIONS caption followed, after any
                // whitespace or line break, by "1+".
                t.AttendiChe(s => Regex.IsMatch(s, @"NOTIFICATIONS\s+1\+"));
                Riquadro(t, "NOTIFICATIONS");
                t.Attendi("Nuovi prodotti per la barba");
                // Tapping the notification's link asks the phone to open its URL, which the phone
                // logs as an "opens" line.
                t.Tocca("] Link");
                Assert.Contains("[phone] opens https://www.salonedemo.example/prodotti", t.Phone.Lines);
                t.Do("back");
                // the menu sets its badges on the main thread after its own wait for the sign-in
                t.AttendiChe(s => !Regex.IsMatch(s, @"NOTIFICATIONS\s+1\+"));

                Riquadro(t, "NOTIFICATIONS");
                t.Tocca("Delete all");
                // NO on the confirmation must leave the list as it was, so the review request is
                // still shown; YES then empties it.
                t.Tocca("(NO)");
                t.Attendi("Lascia una recensione");
                t.Tocca("Delete all");
                t.Tocca("(YES)");
                t.Attendi("There are no notifications");
                t.Do("back");
                Riquadro(t, "NOTIFICATIONS");
                // Reopening the page checks that the empty list is not only a redraw of the page
                // that was already open.
                Assert.DoesNotContain("Nuovi prodotti", t.Attendi("There are no notifications"));
                // After the deletion the server still lists two notifications for the user.
                Assert.Equal(2, t.Server.Notifiche().Count(x => x.Username == "mario"));
            }
        }

        [Fact]
        public void AReviewNeedsStarsAndFourCharactersAsksBeforeLeavingAndRemovesTheRequest()
        {
            using (var t = new Telefono())
            {
                Entra(t);
                // The review request is itself a notification, opened by its text with the same
                // Riquadro helper.
                Riquadro(t, "NOTIFICATIONS");
                t.Attendi("Lascia una recensione");
                Riquadro(t, "Lascia una recensione");
                t.Attendi("Give us your feedback");
                // CANCEL on the form asks whether to leave, and NO keeps the form open for the
                // checks below.
                t.Tocca("(CANCEL)");
                t.Tocca("(NO)");
                // Sending with no stars chosen is refused before the text is checked.
                t.Tocca("(SEND)");
                t.Attendi("Tap stars to rate!");
                t.Tocca("(OK)");
                // the fourth of the five stars after the editor
                t.Do("tap " + (int.Parse(t.Numero("editor")) + 4));
                // "ok" has two characters, below the four the form needs, so nothing reaches the
                // server.
                t.Tocca("editor", "type", "ok");
                t.Tocca("(SEND)");
                t.Attendi("Please leave a short feedback");
                Assert.Empty(t.Server.Recensioni());
                t.Tocca("(OK)");
                t.Tocca("editor", "type", "Ottimo 1/2");
                t.Tocca("(SEND)");
                t.Attendi("Thank you for your feedback!");
                var r = Assert.Single(t.Server.Recensioni());
                Assert.Equal(4, r.Stelline);
                // The slash typed in the feedback comes back as a hyphen in the stored text.
                Assert.Equal("Ottimo 1-2", r.Testo);
                // Code 2 is the notification that asked for the review; sending removes it on the
                // server, and the list shown after OK no longer has it.
                Assert.DoesNotContain(t.Server.Notifiche(), x => x.CodiceNotifica == 2);
                t.Tocca("(OK)");
                Assert.DoesNotContain("Lascia una recensione", t.Attendi("Nuovi prodotti"));
            }
        }

        [Fact]
        public void VouchersAreListedAndACodeActivatesOnTheServerWhileAWrongOneShowsTheServersText()
        {
            using (var t = new Telefono())
            {
                Entra(t);
                Riquadro(t, "VOUCHERS");
                t.Attendi("Buono di benvenuto");
                // The voucher code is not listed before it is activated.
                Assert.DoesNotContain("735102", t.Phone.Screen());
                // The wrong code comes first, so the refused attempt must leave the page usable
                // for the valid one; the error is the server's own Italian message, shown
                // unchanged.
                foreach (string codice in new[] { "111", "735102" })
                {
                    t.Tocca("Enter");
                    t.Tocca("(YES)");
                    t.Tocca("entry", "type", codice);
                    t.Tocca("(OK)");
                    if (codice == "111")
                        t.Attendi("Il codice 111 non corrisponde a nessun buono.");
                    else
                        t.Attendi("Your voucher is now available");
                    t.Tocca("(OK)");
                }
                // After activation the list shows the code together with its number and service.
                Assert.Contains("N. 02 Taglio uomo", t.Attendi("735102"));
                Assert.True(t.Server.Buoni().Single(x => x.CodiceBuono == "735102").Attivato);
            }
        }

        [Fact]
        public void TheStartUpSwitchesAreStoredAndActAtTheNextStart()
        {
            // Starting from tomorrow and skipping Sundays and Mondays gives a day where the 10:00
            // booking is accepted; e.g. on a Saturday the loop moves past Sunday and Monday to
            // Tuesday.
            DateTime giorno = DateTime.Today.AddDays(1);
            while (giorno.DayOfWeek == DayOfWeek.Sunday || giorno.DayOfWeek == DayOfWeek.Monday)
                giorno = giorno.AddDays(1);
            using (var t = new Telefono())
            {
                // With a booking on the server the app starts on the Appointments tab; the
                // switches turned off below make the next start open on tab 1 instead.
                Assert.Equal("OK", t.Server.AggiungiPrenotazione("mario", "Marco", giorno.AddHours(10), 0));
                t.Accedi();
                t.Attendi("CHOOSE A SERVICE");
                t.Tocca("Taglio uomo");
                t.Attendi("*2 Appointments");
                // Domani turns the stored day of the last service choice into yesterday, which
                // brings up the LAST CHOSEN SERVICE prompt at start.
                Domani(t);
                t.Attendi("LAST CHOSEN SERVICE");
                t.Tocca("(CONFIRM)");
                t.Attendi("*2 Appointments");

                t.Do("tab 5");
                Riquadro(t, "PARAMETERS");
                // Both calls look for a "switch on" element, so after the first one is toggled the
                // second call finds the next switch that is still on.
                t.Tocca("switch on", "toggle");
                t.Tocca("switch on", "toggle");
                Domani(t);
                t.Attendi("Marco");
                // The five-second wait gives any late prompt or tab change time to appear before
                // the screen is read once.
                t.Do("wait 5");
                string schermo = t.Phone.Screen();
                Assert.Contains("*1 Timetable*", schermo);
                Assert.DoesNotContain("LAST CHOSEN SERVICE", schermo);
            }
        }

        /// <summary>Starts the app again as on the next day: the day of the last service prompt moves back.</summary>
        static void Domani(Telefono t)
        {
            // The app is stopped first so it does not write the preferences file while it is being
            // edited.
            t.Phone.Stop();
            string file = Path.Combine(t.Dati, "shared_prefs", "com.zenrevio.dalribex_preferences.xml");
            // Only an existing LastGiornoSceltaServizio value made of digits is replaced, with
            // yesterday in ddMMyy form; if the key is missing, the file is written back unchanged.
            File.WriteAllText(file, Regex.Replace(File.ReadAllText(file), "(\"LastGiornoSceltaServizio\">)\\d+", "${1}" + DateTime.Today.AddDays(-1).ToString("ddMMyy")));
            t.Avvia();
        }

        [Fact]
        public void ContactsShowTheShopAndOpenTheDialerTheWebAndInstagram()
        {
            using (var t = new Telefono())
            {
                Entra(t);
                Riquadro(t, "CONTACTS");
                Assert.Contains("Corso Garibaldi 10, 28921 Verbania VB", t.Attendi("Parrucchiere e barbiere a Verbania Intra"));
                // The shop shows no Facebook icon, so only three icons are tapped.
                Assert.DoesNotContain("facebook.png", t.Phone.Screen());
                foreach (string icona in new[] { "telefono.png", "www.png", "instagram.png" })
                    t.Tocca(icona);
                // Each expected line is awaited on its own, so the phone may log the three actions
                // in any order or after some delay.
                foreach (string riga in new[] { "[phone] dials 0323 401234", "[phone] opens http://www.salonedemo.example", "[phone] opens instagram://user?username=salonedemo" })
                    t.AttendiChe(s => t.Phone.Lines.Contains(riga));
            }
        }

        [Fact]
        public void ShareSendsTheTextAndLinkOfTheInstalledPackage()
        {
            // Each package gets its own phone, because the package is passed as the --package
            // argument when Telefono starts.
            foreach (string pacchetto in new[] { "com.zenrevio.dalribex", "com.zenrevio.beautyapp" })
            {
                using (var t = new Telefono(false, "--package", pacchetto))
                {
                    t.Attendi("tabs:");
                    t.Do("tab 5");
                    Riquadro(t, "SHARE");
                    // Single fails if the share is logged twice or not at all.
                    string riga = t.Phone.Lines.Single(x => x.StartsWith("[phone] shares"));
                    // The text and the link are chosen by the package suffix: the dalribex build
                    // shares its own text and the Barbiere link, and the other build shares its
                    // own pair.
                    Assert.Contains(pacchetto.EndsWith("dalribex") ? "Scarica e prenota da Salone Esempio !" : "Download TimeBeauty and book now!", riga);
                    Assert.Contains(pacchetto.EndsWith("dalribex") ? "qr/Barbiere.php" : "qr/TimeBeauty.php", riga);
                }
            }
        }

        [Fact]
        public void NavigateOpensTheMapsOnTheShopsCoordinatesOrElseOnItsAddress()
        {
            using (var t = new Telefono())
            {
                Entra(t);
                Riquadro(t, "NAVIGATE");
                // With coordinates, the geo URI carries them both as the position and as the
                // query.
                Assert.Contains("[phone] maps geo:45.9221,8.5517?q=45.9221,8.5517", t.Phone.Lines);
                // the associated shop in Pallanza has no coordinates
                t.Do("tab 1");
                // Picking the associated shop from tab 1 changes the current shop, and its
                // operator appearing in the grid confirms the switch.
                t.Tocca("Salone Demo");
                t.Tocca("Salone Demo Pallanza");
                t.Attendi("Sara");
                t.Do("tab 5");
                Riquadro(t, "NAVIGATE");
                // Without coordinates the URI falls back to 0,0 with the shop's address as the
                // query; AttendiChe polls because the line may be logged after the tap returns.
                t.AttendiChe(s => t.Phone.Lines.Contains("[phone] maps geo:0,0?q=Via Vittorio Veneto 5, 28922 Verbania VB"));
            }
        }
    }
}
