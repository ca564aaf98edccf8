using System;     

namespace DalriBex
{
    /// <summary>
    /// A discount voucher from the voucher list.
    /// </summary>
    public class CmpBuoniSconto //classe del componente per rappresentare i dati riprodotti dall'elenco dei buoni spesa
    {
        public string CodiceBuono { get; set; }
        public string Descrizione { get; set; }
        public string Messaggio { get; set; }
        public DateTime DataBuono { get; set; }
        public DateTime DataScadenza { get; set; }
        /// <summary>
        /// Whole units only, since this is an int.
        /// </summary>
        public int Valore { get; set; }
        public bool Attivato { get; set; }
        /// <summary>
        /// The services the voucher applies to, kept as one string.
        /// </summary>
        public string ElencoServizi { get; set; }
    }
}
