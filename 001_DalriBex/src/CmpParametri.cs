namespace DalriBex
{
    /// <summary>
    /// Settings fetched for each logged-in user.
    /// </summary>
    public class CmpParametri //classe dei paramentri recuperati dal server per ogni utente loggato
    {
        public string VarieFuture { get; set; }
    }
}
