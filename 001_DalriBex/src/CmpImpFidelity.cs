using System;

namespace DalriBex
{
    /// <summary>
    /// Fidelity settings of the shop and the customer's points (InitGet field 31, and the JSON
    /// after "OK" in the PrenotazioneAdd and PrenotazioneDelete replies).
    /// The two per-day arrays are indexed by DayOfWeek, Sunday at 0.
    /// </summary>
    public class CmpImpFidelity
    {
        public bool Abilitata { get; set; }
        public bool Attivata { get; set; }
        public DateTime DataPremio { get; set; }
        public DateTime DataBuster { get; set; }
        public DateTime DataFidelity { get; set; }
        public int FidelityPuntiBase { get; set; }
        public int FidelityPuntiFuturi { get; set; }
        public int FidelitySogliaBase { get; set; }
        public double FidelityScontoBase { get; set; }
        public double[] FidelityValGiorno { get; set; } = new double[7];
        public bool[] FidelityX2Giorno { get; set; } = new bool[7];
    }
}
