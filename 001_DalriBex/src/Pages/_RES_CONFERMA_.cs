namespace DalriBex.Pages
{
    /// <summary>
    /// Answer of RichiestaConfermaPopupPage: its SI, NO and ANNULLA buttons.
    /// </summary>
    public enum _RES_CONFERMA_
    {
        SI = 0,
        NO = 1,
        ANNULLA = 2
    }
}
