namespace DalriBex
{
    /// <summary>
    /// Licence entry for the mobile service, with its key and contact details.
    /// </summary>
    public class CmpLicenzeMobile //classe del componente per rappresentare una licenza del servizio mobile
    {
        public string Nome { get; set; }
        public string Key { get; set; }
        public string Telefono { get; set; }
        public string Indirizzo { get; set; }
    }
}
