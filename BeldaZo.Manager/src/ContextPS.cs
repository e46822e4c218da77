using PeltaTro.GroupeB2;

namespace BeldaZo.Manager
{
    /// <summary>
    /// The practitioner context of a price query (SRTManager.GetActeCcamSRT); its pricing context
    /// code is the practitioner's tariff contract.
    /// </summary>
    public class ContextPS : IContextPS
    {
        public string NumeroPS { get; set; }
        public string ClePS { get; set; }
        public string CodeConvention { get; set; }
        public string CodeCaisse { get; set; }
        public EnumTypeOPTAM CodeContratTarifaire { get; set; }
        public string CodeSpecialite { get; set; }

        public int GetCodeContextPS()
        {
            return (int)CodeContratTarifaire;
        }
    }
}
