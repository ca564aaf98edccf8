using System;

namespace DalriBex
{
    /// <summary>
    /// A single notification; what Extra1 to Extra5 hold depends on Tipo.
    /// </summary>
    public class CmpNotifica //classe del componente per rappresentare i dati del server per una singola notifcia
    {
        public DateTime Data { get; set; }   //data e ora della notifica
        public string Notifica { get; set; }
        public int Tipo { get; set; }
        /// <summary>
        /// Groups several Tipo values so they can be filtered together.
        /// </summary>
        public int Gruppo { get; set; }  //gruppo di tipi
        public int CodiceNotifica { get; set; }
        public string Extra1 { get; set; }

        public string Extra2 { get; set; }
        public string Extra3 { get; set; }
        public string Extra4 { get; set; }
        public string Extra5 { get; set; }

        /// <summary>
        /// View built on the client to display the message; it is a UI object, not server data.
        /// </summary>
        public Xamarin.Forms.ContentView MessaggioContent { get; set; }
    }
}
