namespace DalriBex.Pages
{
    /// <summary>
    /// Choice of FotoCameraGalleryPopupPage; Nessuno when it is closed without a choice.
    /// </summary>
    public enum _TIPO_FOTO
    {
        Nessuno = 0,
        Galleria = 1,
        Camera = 2
    }
}
