/*
 * Drives booking on a simulated phone: the slot grid, choosing and changing the service, and
 * booking a slot with its note and reminder. Tests seed the server with ImpostaNegozio and
 * AggiungiPrenotazione, sometimes in the middle of a flow so that a slot is taken between the tap
 * and BOOK. They then check the screen, the phone's calendar lines and the stored bookings.
 * Prossimo picks future weekdays, Colonna cuts one operator's column for a day out of the screen
 * text, and Riavvia rewrites stored preferences before a restart.
 */
using System;
using System.Linq;
using Xunit;

namespace DalriBex.Tests
{
    // Issue 8: the slot grid (J36, J37), choosing the service (J38, J39) and booking a slot (J40, J41)
    public class Prenotazioni
    {
        /// <summary>
        /// Starts at tomorrow, so today is never returned even when it is the wanted day, then adds
        /// whole weeks; e.g. on a Tuesday, Prossimo(Tuesday) is seven days ahead.
        /// </summary>
        static DateTime Prossimo(DayOfWeek giorno, int settimane = 0)
        {
            DateTime d = DateTime.Today.AddDays(1);
            while (d.DayOfWeek != giorno)
                d = d.AddDays(1);
            return d.AddDays(7 * settimane);
        }

        /// <summary>Signs in as mario on the dormevia build, whose shop is its own, and picks Taglio uomo.</summary>
        internal static void AccediDormevia(Telefono t)
        {
            t.ScegliAccount("EXISTING ACCOUNT", 5);
            // The (Dormevia) field confirms that this build's own login page is open.
            t.Attendi("(Dormevia)");
            t.Tocca("(Username)", "type", "mario");
            t.Tocca("(Password)", "type", "mario123");
            t.Tocca("(LOGIN)");
            t.Attendi("CHOOSE A SERVICE");
            t.Tocca("Taglio uomo");
        }

        static string CambiaServizio(Telefono t, string servizio)
        {
            t.Tocca("select2.png");
            t.Tocca(servizio);
            // The wait matches a line ending with the service name.
            t.Attendi(servizio + "\n");
            // The screen taken by Fermo is returned, ready for Colonna to cut.
            return t.Fermo();
        }

        [Fact]
        public void BookingASlotTakesANoteAndAReminderAndShowsTheBookingUnderAppointments()
        {
            using (var t = new Telefono())
            {
                t.Griglia();
                // Tapping the first 09:00 slot opens the booking page with its time, service and
                // operator.
                string schermo = t.Tocca("] 09:00");
                Assert.Contains("09:00", schermo);
                Assert.Contains("Taglio uomo", schermo);
                Assert.Contains("Marco", schermo);
                t.Tocca("leave a note");
                // The slash typed in the note is stored as a hyphen.
                t.Tocca("editor", "type", "short/please");
                t.Tocca("(BOOK)");
                t.Attendi("HOUR EARLIER");
                t.Tocca("1 HOUR EARLIER");
                t.Attendi("Your booking has been accepted");
                var p = t.Server.Prenotazioni().Single();
                Assert.Equal(("mario", "Marco", 0, 9, "short-please"), (p.Username, p.Operatore, p.Servizio, p.Inizio.Hour, p.Nota));
                schermo = t.Attendi("Account:");
                Assert.Contains("*2 Appointments", schermo);
                // The calendar entry carries the booking's date at 09:00, and the reminder is
                // sixty minutes before it, matching the 1-hour choice.
                Assert.Contains(t.Phone.Lines, l => l.Contains("calendar adds") && l.Contains(p.Inizio.ToString("dd/MM/yyyy 09:00")));
                Assert.Contains(t.Phone.Lines, l => l.Contains("60 minutes before"));
            }
        }

        [Fact]
        public void ASlotTooShortForTheServiceOrTakenMeanwhileIsRefused()
        {
            using (var t = new Telefono())
            {
                t.Griglia("Taglio e barba");
                // 12:00 on a Marco morning leaves 30 free minutes: greyed, too short for his 45 of Taglio e barba
                Assert.Contains("Time slot not available to make", t.Tocca("] 12:00"));
                t.Tocca("(OK)");

                DateTime giorno = DateTime.Today;
                // The loop finds the first day from today that is neither Sunday nor Monday and
                // whose 09:00 is still ahead; e.g. a Saturday after 09:00 moves on to Tuesday.
                while (giorno.DayOfWeek == DayOfWeek.Sunday || giorno.DayOfWeek == DayOfWeek.Monday || giorno.AddHours(9) < DateTime.Now)
                    giorno = giorno.AddDays(1);
                t.Tocca("] 09:00");
                // Another user books the same slot on the server while the booking page is open,
                // so the app's BOOK must be refused.
                Assert.Equal("OK", t.Server.AggiungiPrenotazione("luigi", "Marco", giorno.AddHours(9), 0));
                t.Tocca("(BOOK)");
                t.Attendi("HOUR EARLIER");
                t.Tocca("1 HOUR EARLIER");
                // The refusal is the server's message; only the other user's booking exists, and
                // no calendar entry was made.
                t.Attendi("non è più disponibile");
                Assert.Equal("luigi", t.Server.Prenotazioni().Single().Username);
                Assert.DoesNotContain(t.Phone.Lines, l => l.Contains("calendar adds"));
                // OK closes every popup of the booking: the grid is back and the app still runs
                t.Tocca("(OK)");
                Assert.StartsWith("== Timetable ==", t.Do("wait 1"));
                Assert.DoesNotContain(t.Phone.Lines, l => l.Contains("app error"));
            }
        }

        [Fact]
        public void ASlotWithinTheHourIsBookedAtOnceWithoutAReminder()
        {
            using (var t = new Telefono())
            {
                // Marco works all day today, so his first free slot starts within a quarter of an hour
                string oggi = new[] { "domenica", "lunedi", "martedi", "mercoledi", "giovedi", "venerdi", "sabato" }[(int)DateTime.Today.DayOfWeek];
                t.Server.ImpostaNegozio(n => n.Operatori[0].Orari[oggi] = new System.Collections.Generic.List<string> { "00:00-23:59" });
                string schermo = t.Griglia();
                // The first grid line ending in "] HH:MM" is taken; its last seven characters,
                // e.g. "] 09:15", are the text that is tapped.
                string primo = schermo.Split('\n').First(r => System.Text.RegularExpressions.Regex.IsMatch(r, @"\] \d\d:\d\d$"));
                t.Tocca(primo.Substring(primo.Length - 7));
                // no points today: the popup first suggests a day with double points; NO keeps this one
                t.Attendi("double points");
                t.Tocca("(NO)");
                t.Tocca("(BOOK)");
                t.Attendi("Your booking has been accepted");
                // A slot within the hour is booked with no reminder question and adds no calendar
                // entry.
                Assert.Equal(DateTime.Today, t.Server.Prenotazioni().Single().Inizio.Date);
                Assert.DoesNotContain(t.Phone.Lines, l => l.Contains("calendar adds"));
            }
        }

        [Fact]
        public void TheGridShowsHolidayFullNotPerformedAndNoTimeTilesAndFreeSlotsOnASingleServiceDay()
        {
            using (var t = new Telefono())
            {
                // Giulia: Tuesday cut into half hours, Saturday (09:00-13:00) fully booked
                DateTime martedi = Prossimo(DayOfWeek.Tuesday), sabato = Prossimo(DayOfWeek.Saturday);
                for (int i = 0; i < 8; i++)
                {
                    // i = 0–3 give 09:30 to 12:30 and i = 4–7 give 14:30 to 17:30, all at half
                    // past, so Tuesday keeps free starts such as 10:00.
                    t.Server.AggiungiPrenotazione("luigi", "Giulia", martedi.AddHours(i < 4 ? 9.5 + i : 10.5 + i), 0);
                    // Eight half-hour bookings from 09:00 cover 09:00 to 13:00.
                    t.Server.AggiungiPrenotazione("luigi", "Giulia", sabato.AddHours(9).AddMinutes(30 * i), 0);
                }
                // Marco's Tuesday becomes a single-service day
                t.Server.ImpostaNegozio(n => n.Operatori[0].ServizioUnico["martedi"] = 600);
                string schermo = t.Griglia();
                Assert.Contains("ON VACATION", schermo);
                Assert.Contains("FULL", schermo);
                Assert.Contains("] Free", schermo);
                // Colonna limits the check to that operator's Tuesday column.
                Assert.Contains("] 10:00", Colonna(schermo, martedi, "Giulia"));

                // After switching to Colore, the same Tuesday shows a single-service notice in one
                // column and no slots in the other.
                schermo = CambiaServizio(t, "Colore");
                Assert.Contains("THIS SERVICE", Colonna(schermo, martedi, "Marco"));
                Assert.Contains("No time slots available for this service", Colonna(schermo, martedi, "Giulia"));
            }
        }

        [Fact]
        public void ATabletLoadsAWiderWindowOfColumnsThanAPhone()
        {
            // Columns are counted by operator photo lines, one for each operator and day.
            int colonne(string schermo) => schermo.Split('\n').Count(r => r.Contains("image Marco.jpg") || r.Contains("image Giulia.jpg"));
            using (var t = new Telefono())
            {
                t.Griglia();
                t.AttendiChe(s => colonne(s) >= 11);
                // The phone loads eleven columns; the count is read again after two seconds to
                // show it stays at eleven.
                Assert.Equal(11, colonne(t.Do("wait 2")));
            }
            // The tablet flag makes the same grid load more columns.
            using (var t = new Telefono(true, "--tablet"))
            {
                t.Griglia();
                t.AttendiChe(s => colonne(s) > 11);
            }
        }

        [Fact]
        public void TappingAnOperatorsPhotoOpensTheShopsContacts()
        {
            using (var t = new Telefono())
            {
                t.Griglia();
                Assert.Contains("Parrucchiere e barbiere a Verbania Intra", t.Tocca("image Giulia.jpg"));
                t.Tocca("telefono.png");
                Assert.Contains(t.Phone.Lines, l => l.Contains("0323 401234"));
            }
        }

        [Fact]
        public void TheServiceListShowsPricesWhereTheShopSaysAndAStarredDescriptionOpensTheDetailsFirst()
        {
            using (var t = new Telefono())
            {
                // Service 2 hides its price, and service 3 gets a description starting with an
                // asterisk, so tapping it opens the details first.
                t.Server.ImpostaNegozio(n => { n.Servizi[2].PrezzoEsposto = false; n.Servizi[3].Descrizione = "*Colore completo con shampoo e piega"; });
                t.Accedi();
                string schermo = t.Attendi("CHOOSE A SERVICE");
                // With service 2's price hidden, 25.00 is expected on the list and 18.00 is
                // expected to be absent.
                Assert.Contains("25.00", schermo);
                Assert.DoesNotContain("18.00", schermo);
                Assert.Contains("*Colore completo", t.Tocca("Colore"));
                t.Tocca("(OK)");
                t.Attendi("image Marco.jpg");
                schermo = t.Fermo();
                // only slots long enough for Giulia's 60 minutes are shown; 12:30 is greyed, 12:45 gone
                string giulia = Colonna(schermo, Prossimo(DayOfWeek.Tuesday), "Giulia");
                Assert.Contains("] 12:30", giulia);
                Assert.DoesNotContain("] 12:45", giulia);

                // the next day the app asks to confirm or change the service, unless the setting is off
                Riavvia(t, "LastGiornoSceltaServizio", "");
                t.Attendi("LAST CHOSEN SERVICE");
                t.Tocca("(CHANGE)");
                t.Attendi("CHOOSE A SERVICE");
                t.Tocca("Barba");
                t.Attendi("Barba\n");
                // Setting AvvioSceltaServizio to False stops the question, even with the same
                // rewritten day.
                Riavvia(t, "LastGiornoSceltaServizio", "", "AvvioSceltaServizio", "False");
                Assert.DoesNotContain("LAST CHOSEN SERVICE", t.Attendi("image Marco.jpg"));
            }
        }

        [Fact]
        public void TheShopsDiscountLowersThePriceAsAPercentageOrAFixedAmount()
        {
            // Tuesday points are the discounted price of Taglio uomo (15), doubled
            foreach (var (sconto, punti) in new[] { ("20 %", "24"), ("5,00 €", "20") })
                using (var t = new Telefono())
                {
                    t.Server.ImpostaNegozio(n => n.Sconto = sconto);
                    t.Griglia();
                    string schermo = t.Tocca("] 09:00");
                    // The points value is the line just above the "Points" label; e.g. 15 less 20
                    // % is 12, doubled to 24, and 15 less 5.00 is 10, doubled to 20.
                    Assert.Equal(punti, schermo.Split('\n')[schermo.Split('\n').ToList().FindIndex(r => r.Trim() == "Points") - 1].Trim());
                }
        }

        // restarts the app after changing its stored settings (the phone's shared preferences)
        static void Riavvia(Telefono t, params string[] valori)
        {
            // The app is stopped so that it does not write the preferences while they are being
            // changed.
            t.Phone.Stop();
            string file = System.IO.Path.Combine(t.Dati, "shared_prefs", "com.zenrevio.dalribex_preferences.xml");
            var xml = System.Xml.Linq.XDocument.Load(file);
            // The arguments come in name and value pairs. Every element with that name is removed,
            // then a string element with the new value is added, so a key of another stored type
            // becomes a string.
            for (int i = 0; i < valori.Length; i += 2)
            {
                xml.Root.Elements().Where(e => (string)e.Attribute("name") == valori[i]).ToList().ForEach(e => e.Remove());
                xml.Root.Add(new System.Xml.Linq.XElement("string", new System.Xml.Linq.XAttribute("name", valori[i]), valori[i + 1]));
            }
            xml.Save(file);
            t.Avvia();
        }

        // the lines from the header of the operator's column on that day to the next column's
        internal static string Colonna(string schermo, DateTime giorno, string operatore)
        {
            string[] righe = schermo.Split('\n');
            int i = 0, fine = 1;
            // A column starts at a line with the day's upper-cased short date, formatted in the
            // current culture, directly followed by the operator's photo line.
            while (!(righe[i].Contains(giorno.ToString("ddd dd MMM").ToUpper()) && righe[i + 1].Contains(operatore + ".jpg")))
                if (++i >= righe.Length - 1)
                    return "";   // the column is not on the screen (yet)
            // Counting starts past the column's own photo line and stops at the next photo line.
            // E.g. with photos at i+1 and i+7 the loop stops at fine = 7 and keeps six lines, i to
            // i+5, leaving out i+6, the next column's header.
            while (i + fine < righe.Length && !righe[i + fine].Contains("Giulia.jpg") && !righe[i + fine].Contains("Marco.jpg") || fine == 1)
                fine++;
            return string.Join("\n", righe, i, fine - 1);
        }

        [Fact]
        public void TheExpiredTimeFormIsSentAsTheBookingNoteAndASlotTakenMeanwhileIsRefused()
        {
            // the dormevia build carries its own shop key and honours the ExpiredTime licence
            using (var t = new Telefono(true, "--package", "com.dormevia.services"))
            {
                t.Server.ImpostaNegozio(n => { n.Key = "SHOP_KEY_PLACEHOLDER_5"; n.TipoLicenza = 1; });
                AccediDormevia(t);
                // the grid shows the half of the day instead of times; Marco's first morning slot is 09:00
                DateTime martedi = Prossimo(DayOfWeek.Tuesday).AddHours(9), mercoledi = martedi.AddDays(1);
                t.Attendi("] AM");
                string colonna = Colonna(t.Fermo(), martedi, "Marco");
                // The AM tile of that column is tapped by its number.
                t.Do("tap " + System.Text.RegularExpressions.Regex.Match(colonna, @"\[(\d+)\] AM").Groups[1].Value);
                t.Attendi("(Luogo ritrovo)");
                // The other user's booking at Tuesday 09:00, the first morning slot, takes the
                // morning while the form is open.
                Assert.Equal("OK", t.Server.AggiungiPrenotazione("luigi", "Marco", martedi, 0));
                t.Tocca("(BOOK)");
                // The refusal names the time, the day and the operator.
                Assert.Contains("09:00 del " + martedi.ToString("dd/MM/yyyy") + " con Marco non è più disponibile", t.Attendi("(OK)"));
                t.Tocca("(OK)");
                // the next poll shows luigi's booking in the grid
                t.AttendiChe(s => !s.Contains("(Luogo ritrovo)") && Colonna(s, martedi, "Marco") is string c && c != "" && c != colonna);
                colonna = Colonna(t.Fermo(), mercoledi, "Marco");
                // Wednesday's morning tile opens the form with the morning noted.
                Assert.Contains("In the morning", t.Do("tap " + System.Text.RegularExpressions.Regex.Match(colonna, @"\[(\d+)\] AM").Groups[1].Value));
                // The time and date commands set the form's pickers by index; slashes in typed
                // text again become hyphens.
                t.Do("time 1 10:30");
                t.Tocca("(Luogo ritrovo)", "type", "Piazza/Ranzoni");
                t.Do("time 3 11:00");
                t.Tocca("(Nome chiesa)", "type", "San Vittore");
                t.Do("time 5 12:15");
                t.Tocca("(Nome cimitero)", "type", "Pallanza");
                t.Tocca("(Nome defunto)", "type", "Aldo Bianchi");
                t.Do("date 8 02/03/1940");
                t.Do("date 9 10/12/2026");
                t.Tocca("(BOOK)");
                t.Attendi("Your booking has been accepted");
                var p = t.Server.Prenotazioni().Single(x => x.Username == "mario");
                Assert.Equal(mercoledi, p.Inizio);
                // The form's fields are stored as JSON in the note, with times as hh:mm:ss, dates
                // in ISO form at midnight and an empty Nota.
                Assert.Equal("{\"OraRitrovo\":\"10:30:00\",\"LuogoRitrovo\":\"Piazza-Ranzoni\",\"OraFunzione\":\"11:00:00\",\"NomeChiesa\":\"San Vittore\",\"OraCimitero\":\"12:15:00\",\"NomeCimitero\":\"Pallanza\",\"NomeDefunto\":\"Aldo Bianchi\",\"DataNascita\":\"1940-03-02T00:00:00\",\"DataMorte\":\"2026-12-10T00:00:00\",\"Nota\":\"\"}", p.Nota);
                // the Appointments tab shows the details back in the booking's form
                string schermo = t.Attendi("(SAVE NOTE)");
                Assert.Contains("entry \"Piazza-Ranzoni\"", schermo);
                Assert.Contains("date 02/03/1940", schermo);
            }
        }
    }
}
