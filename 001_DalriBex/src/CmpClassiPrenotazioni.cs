using System.Collections.Generic;

namespace DalriBex
{
    /// <summary>
    /// A repeating booking class with the bookings it has produced.
    /// </summary>
    public class CmpClassiPrenotazioni //Lista delle classi di prenotazioni differenti di tipo liberamente ripettibili
    {
        public string Gi { get; set; }  //giorno della settimana del ripetitivo   (J)
        public string Pa { get; set; }  //descrizione   
        /// <summary>
        /// When true, repeats falling on a holiday are left out.
        /// </summary>
        public bool Fe { get; set; }   //se id ripetitivo deve essere escluso con le festività
        public string Dt { get; set; }  //Nominativo
        public List<CmpPrenotazioni> Pr { get; set; }
        public int Su { get; set; }  //Servizio da fare
    }
}
