namespace DalriBex.Pages
{
    /// <summary>
    /// Choice of CreaAccountPopupPage. No member is 0, so a popup closed without a choice
    /// leaves neither.
    /// </summary>
    public enum _RES_TIPO_ACCOUNT_DA_CREARE_
    {
        NUOVO = 1,
        ESISTENTE = 2
    }
}
