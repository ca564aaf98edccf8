namespace DalriBex
{
    /// <summary>
    /// Payment policy of a weekday (App.MetodoPag, InitGet fields 14-20). 0 means no in-app payment.
    /// </summary>
    public enum MetodoPagamento_
    {
        Nessuno = 0,
        Contanti1 = 1,
        RendiDisponibile = 2,
        ObbligaParziale = 3,
        ObbligaParziale_e_Totale = 4,
        ObbligaParziale_e_Restante24orePrima = 5,
        ObbligaTotale = 6,
        AddebitaPagamento24orePrima = 7
    }
}
