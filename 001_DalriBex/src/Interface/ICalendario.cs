using System;

namespace DalriBex.Interface
{
    /// <summary>
    /// Reminders in the phone's calendar; the platform head implements it.
    /// AggiungiEvento and DeleteEvento return "OK" on success.
    /// </summary>
    public interface ICalendario
    {
        string RichiestaAutorizzazioneCalendario(Lingua_ lingua);
        string AggiungiEvento(string titolo, string descr, DateTime inizio, int minutiPrima, int minutiDurata, bool h24);
        string DeleteEvento(string titolo, DateTime inizio);
    }
}
