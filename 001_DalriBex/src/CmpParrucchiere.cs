namespace DalriBex
{
    /// <summary>
    /// Staff member with the services offered on a day and the minutes each takes.
    /// </summary>
    public class CmpParrucchiere //classe del componente per rappresentare le caratteristiche del parrucchiere (durata taglio)
    {
        public string Nome { get; set; }
        /// <summary>
        /// Private, so not reachable from outside this class; per-service minutes live in
        /// MinutiTaglioArr.
        /// </summary>
        int MinutiTaglio { get; set; }
        public string Servizi { get; set; }  //nei servizi c'è la stringa dell'elenco dei servizi che fa in quella giornata 

        /// <summary>
        /// Fixed at 50 slots, indexed by service position; a replacement array set from outside may
        /// have another length.
        /// </summary>
        int[] minutiTaglioArr = new int[50]; 
        public int[] MinutiTaglioArr { get => minutiTaglioArr; set => minutiTaglioArr = value; }  //posiz servizio per questo parrucchiere

        public string FotoPath { get; set; }  //percorso foto
    }
}
