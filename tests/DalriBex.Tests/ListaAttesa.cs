using System;
using System.Linq;
using Xunit;

namespace DalriBex.Tests
{
    // Issue 9: the waiting list (J42, J43) and my bookings (J44-J47)
    public class ListaAttesa
    {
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
            for (int i = 0; i < 8; i++)
                Assert.Equal("OK", t.Server.AggiungiPrenotazione("luigi", "Giulia", sabato.AddHours(9).AddMinutes(30 * i), 0));
        }

        static string Griglia(Telefono t)
        {
            t.Accedi();
            t.Attendi("CHOOSE A SERVICE");
            t.Tocca("Taglio uomo");
            return t.Attendi("FULL");
        }

        [Fact]
        public void AFullDaysTileQueuesAMorningRequestAndTheRequestsPageListsAndDeletesIt()
        {
            using (var t = new Telefono())
            {
                RiempiSabatoDiGiulia(t);
                Griglia(t);
                t.Tocca("FULL");
                t.Tocca("MORNING");
                var r = t.Server.ListaAttesa().Single();
                Assert.Equal(("mario", "Giulia", 1, 0, Prossimo(DayOfWeek.Saturday)), (r.Username, r.Operatore, r.Periodo, r.Servizio, r.Giorno));
                string schermo = t.Attendi("Account:");
                Assert.Contains("Giulia", schermo);
                Assert.Contains("Taglio uomo", schermo);

                // J43: delete it; the emptied list goes back to the grid
                t.Tocca("cestino.png");
                t.Tocca("YES");
                t.AttendiChe(s => s.Contains("*1 Timetable*") && !s.Contains("Account:"));
                Assert.Empty(t.Server.ListaAttesa());
            }
        }
    }
}
