namespace DalriBex
{
    /// <summary>
    /// Position of the shop (PosizioneGet): coordinates when both are set, else the address.
    /// </summary>
    public class CmpPosizione
    {
        public string Latitudine { get; set; }
        public string Longitudine { get; set; }
        public string Indirizzo { get; set; }
    }
}
