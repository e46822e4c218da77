using System.Collections.Generic;

namespace PeltaTro.EntitySV
{
    /// <summary>
    /// One treatment phase of an activity (ActiviteSRT.Phases): its prices, dental rule and age
    /// limits (in years).
    /// </summary>
    public class PhaseSRT
    {
        public int NumeroPhase { get; set; }
        public decimal PrixUnitaireBase { get; set; }
        public decimal SupplementChargeCabinet { get; set; }
        public bool EstActeDentaire { get; set; }
        public int NombreDentMinimun { get; set; }
        public IEnumerable<string> DentsIncompatibles { get; set; }
        public decimal AgeMinimum { get; set; }
        public decimal AgeMaximum { get; set; }
        public decimal MajorationDOM { get; set; }
    }
}
