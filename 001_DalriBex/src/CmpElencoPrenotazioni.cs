namespace DalriBex
{
    /// <summary>
    /// One booking row in the day list of a staff member.
    /// </summary>
    public class CmpElencoPrenotazioni //Stringa che contiene la stringa delle prenotazioni della giornata da passare alla pagina degli elenchi per un parrucchiere
    {
        public string Or { get; set; }  //data ora del servizio pendente 
        public string No { get; set; }  //descrizione servizio
        public int Ti { get; set; }  //durata in minuti del taglio
        public string Pa { get; set; }  //nome cliente
        /// <summary>
        /// "P" means booked, "X" means cancelled.
        /// </summary>
        public string Ce { get; set; }  //Stato della prenotazione (P-> prenotato, X-> annullato)
        public string Nm { get; set; }  //NominativoCliente
        public string Co { get; set; }  //Chiave Cliente
    }
}
