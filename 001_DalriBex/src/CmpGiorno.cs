using System;

namespace DalriBex
{
    /// <summary>
    /// One day column in the calendar carousel.
    /// </summary>
    public class CmpGiorno
    {
        public int ServizioUnico { get; set; }  //giorno del mese del servizio unico 
        public DateTime Giorno { get; set; }  //Giorno
        public string NomeOperatore { get; set; }  //nome dell'operatore
        public bool CambiaColore { get; set; }
        /// <summary>
        /// Set once the day is loaded into the carousel, so it is not loaded twice.
        /// </summary>
        public bool Caricato { get; set; }  //informazione se il giorno è stato caricato nel controll carousel
    }
}
