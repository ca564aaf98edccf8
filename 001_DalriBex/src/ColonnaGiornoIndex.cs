namespace DalriBex
{
    /// <summary>
    /// Links a day column to its day and its staff member by ID.
    /// </summary>
    public class ColonnaGiornoIndex //elenco delle colonne delle giornate con l'indice di che giorno è e di che parrucchiere è
    {
        public string Giorno { get; set; }
        public string Parrucchiere { get; set; }
        public int ID { get; set; }
    }
}
