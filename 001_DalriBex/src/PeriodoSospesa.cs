namespace DalriBex
{
    /// <summary>
    /// Part of the day of a waiting-list request, sent as a number (PrenotaSospesoAdd).
    /// </summary>
    public enum PeriodoSospesa
    {
        TuttoIlGiorno = 0,
        Mattina = 1,
        Pomeriggio = 2
    }
}
