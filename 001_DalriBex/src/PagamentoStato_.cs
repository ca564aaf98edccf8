namespace DalriBex
{
    /// <summary>
    /// Payment state of a booking, sent as a number and read back as CmpPrenotazioni.Pgs:
    /// 2 and 3 are the two states still waiting for the balance charged 24 hours before
    /// (6, a refused payment, is set by the server only).
    /// </summary>
    public enum PagamentoStato_
    {
        Nessuno = 0,
        NonAncoraPagato = 1,
        Pagato = 4,
        AttesaSaldo24OrePrima = 3,
        AccontoAttesaSaldo24OrePrima = 2
    }
}
