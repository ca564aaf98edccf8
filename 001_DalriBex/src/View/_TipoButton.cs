namespace DalriBex.View
{
    /// <summary>
    /// State shown by the header tile of a staff day (ButtonCustomView).
    /// </summary>
    public enum _TipoButton
    {
        Ferie,
        NonEseguo,
        PerQUestoServizioNoOrari,
        ServizioNonprenotabile,
        SonoAlCompleto
    }
}
