/*
 * Start-up tests drive a Telefono session through the app's screen text and the phone's log. One
 * starts with no server and checks the tab bar, the selected tab and the permissions granted. The
 * other signs in and opens the grid, books 09:00 for another account on the server, and waits for
 * that slot to leave Marco's column. It then replays sleep, push and resume.
 */
using System;
using System.Linq;
using Xunit;

namespace DalriBex.Tests
{
    public class Avvio
    {
        [Fact]
        public void TheAppStartsThroughMainActivityAndShowsItsFiveTabsWhileTheServerIsMissing()
        {
            using (var t = new Telefono(conServer: false))
            {
                string schermo = t.Attendi("tabs:");
                // Asterisks mark the selected tab, so Account is the tab shown at start.
                Assert.Contains("tabs: 1 Timetable | 2 Appointments | 3 Shop | *4 Account* | 5 Menu", schermo);
                Assert.Contains("*5 Menu*", t.Do("tab 5"));
                // MainActivity asks for its permissions at start (J08)
                Assert.Contains(t.Phone.Lines, l => l.Contains("grants CAMERA"));
                Assert.Contains(t.Phone.Lines, l => l.Contains("grants WRITE_CALENDAR"));
            }
        }

        [Fact]
        public void SigningInAsMarioShowsTheOperatorsFreeTimesAndABookingMadeMeanwhileLeavesTheGrid()
        {
            using (var t = new Telefono())
            {
                t.Accedi();
                string schermo = t.Attendi("CHOOSE A SERVICE");
                t.Tocca("Taglio uomo");
                schermo = t.Attendi("Marco");
                Assert.Contains("Giulia", schermo);
                // Checked only on Marco's column, so a free 09:00 under Giulia cannot satisfy it.
                Assert.Contains("] 09:00", ColonnaMarco(schermo));

                // the shop is closed on Mondays: the first column is the next open day's
                DateTime giorno = DateTime.Today.AddDays(1);
                // Sunday is skipped as well as Monday. Example: on a Saturday, tomorrow is Sunday,
                // then Monday, so the booking lands on Tuesday.
                while (giorno.DayOfWeek == DayOfWeek.Sunday || giorno.DayOfWeek == DayOfWeek.Monday)
                    giorno = giorno.AddDays(1);
                Assert.Equal("OK", t.Server.AggiungiPrenotazione("luigi", "Marco", giorno.AddHours(9), 0));
                // No tap follows the server booking, so the test polls the screen until the grid
                // drops the slot by itself.
                t.AttendiChe(s => !ColonnaMarco(s).Contains("] 09:00"));

                // a push shown while asleep is cleared on resume (J06); the accounts' Firebase topics,
                // armed at each start and resume, are subscribed (J07)
                t.Do("sleep");
                t.Do("push title=Salone Demo;body=Ciao;code=1");
                Assert.Contains(t.Phone.Lines, l => l.Contains("notification: "));
                t.Do("resume");
                t.AttendiChe(s => t.Phone.Lines.Any(l => l.EndsWith("firebase subscribes 1234567890_mario")));
                Assert.Contains(t.Phone.Lines, l => l.Contains("clears 1 notification(s)"));
            }
        }

        /// <summary>
        /// Returns the text from the first "Marco" up to the next "Giulia", so Marco must be listed
        /// first. If Giulia is missing, IndexOf gives -1 and Substring throws.
        /// </summary>
        static string ColonnaMarco(string schermo)
        {
            int inizio = schermo.IndexOf("Marco");
            return schermo.Substring(inizio, schermo.IndexOf("Giulia", inizio) - inizio);
        }
    }
}
