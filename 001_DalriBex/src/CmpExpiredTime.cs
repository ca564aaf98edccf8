/*
 * Plain data holder with no logic: three times of day stored as TimeSpan, each paired with a place
 * or name, plus a name, two dates and a note.
 */
using System;

namespace DalriBex {
    public class CmpExpiredTime //classe del componente per rappresentare i dati del server
    {
        public TimeSpan OraRitrovo { get; set; }
        public string LuogoRitrovo { get; set; }

        public TimeSpan OraFunzione { get; set; }
        public string NomeChiesa { get; set; }

        public TimeSpan OraCimitero { get; set; }
        public string NomeCimitero { get; set; }
        public string NomeDefunto { get; set; }

        public DateTime DataNascita { get; set; }
        public DateTime DataMorte { get; set; }

        public string Nota { get; set; }

    }
}
