namespace DalriBex
{
    /// <summary>
    /// A booking still waiting for acceptance, with the photo paths shown beside it.
    /// </summary>
    public class CmpPrenotazioniSospese //Stringa che contiene i servizi da confermare, da accettare per la pagina delle prenotazioni sospese.
    {
        //Servizi pendenti da confermare
        public string Or { get; set; }  //data ora del servizio pendente 
        /// <summary>
        /// Part of the day asked for, a PeriodoSospesa.
        /// </summary>
        public int Pe { get; set; }  //chiave del barbiere
        public string No { get; set; }  //descrizione servizio
        public int Ti { get; set; }  //durata in minuti del taglio
        public string Pa { get; set; }  //nome cliente
        public string Nm { get; set; }  //NominativoCliente
        /// <summary>
        /// Numeric service code, while No holds its text.
        /// </summary>
        public int Pn { get; set; }  //Servizio

        public string ServizioFotoPath { get; set; }  //Foto servizio
        public string OperatoreFotoPath { get; set; }  //Foto operatore
        public string AccountFotoPath { get; set; }  //Foto Account
    }
}
