namespace DalriBex
{
    /// <summary>
    /// A business the user can select.
    /// </summary>
    public class CmpAttività //classe del componente per rappresentare i dati del server per una singola attività
    {
        public string Key { get; set; }  //chiave di riferimento di una determinae attività
        public string Nome { get; set; }  //nome dell'attività
    }
}
