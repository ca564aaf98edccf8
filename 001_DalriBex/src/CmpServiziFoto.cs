namespace DalriBex
{
    /// <summary>
    /// A single service with its photo, price and whether it is shown.
    /// </summary>
    public class CmpServiziFoto //classe del componente per rappresentare i dati dei servizi mobile
    {
        public int ID { get; set; }
        public string Nome { get; set; }
        /// <summary>
        /// True once the photo is stored locally at ImgPath.
        /// </summary>
        public bool Scaricata { get; set; }
        public string ImgPath { get; set; }
        public string Descrizione { get; set; }
        public int Pos { get; set; }
        public double Prezzo { get; set; }
        public bool Premio { get; set; }   //se il servizio è un premio
        /// <summary>
        /// When false the price is not shown to the client.
        /// </summary>
        public bool PrezzoEsposto { get; set; }
    }
}
