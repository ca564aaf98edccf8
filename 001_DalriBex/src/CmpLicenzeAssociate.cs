namespace DalriBex
{
    /// <summary>
    /// Shop linked to the account's shop (InitGet field 37); choosing one replaces the profile's Key.
    /// </summary>
    public class CmpLicenzeAssociate
    {
        public string Key { get; set; }
        public string NomeLicenza { get; set; }
        public string Indirizzo { get; set; }
    }
}
