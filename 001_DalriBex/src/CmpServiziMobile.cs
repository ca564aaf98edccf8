/*
 * Plain data holder: four arrays, each preallocated with 50 slots, alongside counters and strings.
 */
namespace DalriBex
{
    public class CmpServiziMobile //classe del componente per rappresentare i dati dei servizi mobile
    {
        /// <summary>
        /// The setters swap in a whole new array, so the 50-slot size holds only until a caller
        /// assigns an array of another length.
        /// </summary>
        string[] nome = new string[50];
        public string[] Nome { get => nome; set => nome = value; }
        string[] descrizione = new string[50];
        public string[] Descrizione { get => descrizione; set => descrizione = value; }
        int[] pos = new int[50];
        public int[] Pos { get => pos; set => pos = value; }
        public string StellineMsg { get; set; }
        public int NumeroBuoni { get; set; }
        public int NotificheCount { get; set; }
        public string Gruppi { get; set; }
        double[] prezzo = new double[50];
        public double[] Prezzo { get => prezzo; set => prezzo = value; }
        public string ServiziPrezzoEsposto { get; set; }




    }
}
