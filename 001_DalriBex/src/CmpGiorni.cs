using System;
using System.Collections.Generic;

namespace DalriBex
{
    /// <summary>
    /// Request for the days whose bookings are fetched; a day turned off here is not returned, and
    /// the list may contain days with no bookings.
    /// </summary>
    public class CmpGiorni
    {
        //Lista dei giorni di cui si vogliono recuperare le prenotazioni dal server (alcuni giorni possono essere vuoti)
        public int Giorni { get; set; }  //quantità di giorni di cui si recuperano le prenotazioni es: 30 giorni
        public bool Lunedì { get; set; }  //se non attivo non ritorna il lunedì
        public bool Martedì { get; set; }  //se non attivo non ritorna il martedì
        public bool Mercoledì { get; set; }  //se non attivo non ritorna il mercoledì
        public bool Giovedì { get; set; }  //se non attivo non ritorna il giovedì
        public bool Venerdì { get; set; }  //se non attivo non ritorna il venerdì
        public bool Sabato { get; set; }  //se non attivo non ritorna il sabato
        public bool Domenica { get; set; }  //se non attivo non ritorna il domenica
        /// <summary>
        /// Dates are left out even if their weekday is on; a null list means no holidays given.
        /// </summary>
        public List<DateTime> Festività { get; set; } //Elenco delle festività da escludere
    }
}
