using System;
using System.Linq;
using Xunit;

namespace DalriBex.Tests
{
    // Issue 8: the slot grid (J36, J37), choosing the service (J38, J39) and booking a slot (J40)
    public class Prenotazioni
    {
        static DateTime Prossimo(DayOfWeek giorno, int settimane = 0)
        {
            DateTime d = DateTime.Today.AddDays(1);
            while (d.DayOfWeek != giorno)
                d = d.AddDays(1);
            return d.AddDays(7 * settimane);
        }

        static string Griglia(Telefono t, string servizio = "Taglio uomo")
        {
            t.Accedi();
            t.Attendi("CHOOSE A SERVICE");
            t.Tocca(servizio);
            return t.Attendi("image Marco.jpg");
        }

        static string CambiaServizio(Telefono t, string servizio)
        {
            t.Tocca("select2.png");
            t.Tocca(servizio);
            return t.Attendi(servizio + "\n");
        }

        [Fact]
        public void BookingASlotTakesANoteAndAReminderAndShowsTheBookingUnderAppointments()
        {
            using (var t = new Telefono())
            {
                Griglia(t);
                string schermo = t.Tocca("] 09:00");
                Assert.Contains("09:00", schermo);
                Assert.Contains("Taglio uomo", schermo);
                Assert.Contains("Marco", schermo);
                t.Tocca("leave a note");
                t.Tocca("editor", "type", "short/please");
                t.Tocca("(BOOK)");
                t.Attendi("HOUR EARLIER");
                t.Tocca("1 HOUR EARLIER");
                t.Attendi("Your booking has been accepted");
                var p = t.Server.Prenotazioni().Single();
                Assert.Equal(("mario", "Marco", 0, 9, "short-please"), (p.Username, p.Operatore, p.Servizio, p.Inizio.Hour, p.Nota));
                schermo = t.Attendi("Account:");
                Assert.Contains("*2 Appointments", schermo);
                Assert.Contains(t.Phone.Lines, l => l.Contains("calendar adds") && l.Contains(p.Inizio.ToString("dd/MM/yyyy 09:00")));
                Assert.Contains(t.Phone.Lines, l => l.Contains("60 minutes before"));
            }
        }

        [Fact]
        public void ASlotTooShortForTheServiceOrTakenMeanwhileIsRefused()
        {
            using (var t = new Telefono())
            {
                Griglia(t, "Taglio e barba");
                // 12:15 on a Marco morning leaves 15 free minutes: too short for his 45 of Taglio e barba
                Assert.Contains("Time slot not available to make", t.Tocca("] 12:15"));
                t.Tocca("(OK)");

                DateTime giorno = DateTime.Today;
                while (giorno.DayOfWeek == DayOfWeek.Sunday || giorno.DayOfWeek == DayOfWeek.Monday || giorno.AddHours(9) < DateTime.Now)
                    giorno = giorno.AddDays(1);
                t.Tocca("] 09:00");
                Assert.Equal("OK", t.Server.AggiungiPrenotazione("luigi", "Marco", giorno.AddHours(9), 0));
                t.Tocca("(BOOK)");
                t.Attendi("HOUR EARLIER");
                t.Tocca("1 HOUR EARLIER");
                t.Attendi("non è più disponibile");
                Assert.Equal("luigi", t.Server.Prenotazioni().Single().Username);
                Assert.DoesNotContain(t.Phone.Lines, l => l.Contains("calendar adds"));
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
                string schermo = Griglia(t);
                string primo = schermo.Split('\n').First(r => System.Text.RegularExpressions.Regex.IsMatch(r, @"\] \d\d:\d\d$"));
                t.Tocca(primo.Substring(primo.Length - 7));
                // no points today: the popup first suggests a day with double points; NO keeps this one
                t.Attendi("double points");
                t.Tocca("(NO)");
                t.Tocca("(BOOK)");
                t.Attendi("Your booking has been accepted");
                Assert.Equal(DateTime.Today, t.Server.Prenotazioni().Single().Inizio.Date);
                Assert.DoesNotContain(t.Phone.Lines, l => l.Contains("calendar adds"));
            }
        }
    }
}
