namespace DalriBex.Pages
{
    /// <summary>
    /// Answer of RichiestaConfermaPopupPage: its SI, NO and ANNULLA buttons. SI is 0, so callers
    /// may also test (int)Result == 0.
    /// </summary>
    public enum _RES_CONFERMA_
    {
        SI = 0,
        NO = 1,
        ANNULLA = 2
    }
}
