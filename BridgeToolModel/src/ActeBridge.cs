/*
 * Holds one CCAM act attached to a bridge, copying identity and amounts from an ActeElementCCAM.
 * The CMU or standard tariff is chosen on every read, so changing bCMU or bCMUInvalidate changes
 * Tarif and TarifEuros at once.
 */
namespace BridgeToolModel
{
    public enum DepassementBridge
    {
        ED,
        FDC,
        NR
    }

    public class ActeBridge : ActeElementCCAM
    {
        private DepassementBridge _depassement;
        public DepassementBridge Depassement
        {
            get { return _depassement; }
            set { _depassement = value; }
        }
        public bool EstBase { get; set; }

        public bool bCMUInvalidate { get; set; }
        public bool bCMU { get; set; }
        public string NumerosDents { get; set; }

        public string RemboursementEuros { get { return Rembousement.ToString() + " €"; } }
        public string TarifEuros {
            get { if (bCMU && !bCMUInvalidate) return TarifCMU.ToString() + " €"; return TarifStandard.ToString() + " €";  }
        }

        
        /// <summary>
        /// Returns TarifCMU only while bCMU is set and bCMUInvalidate is clear; for example bCMU
        /// true with bCMUInvalidate true falls back to TarifStandard.
        /// </summary>
        public double Tarif { get { if (bCMU && !bCMUInvalidate) return TarifCMU; return TarifStandard; } }

        public string CodeMateriaux { get; set; }

        public ActeBridge() { }

        /// <summary>
        /// Copies only the reference, code, label and three amounts; pillar counts, materials and
        /// positionnement are not copied, and Depassement starts at NR.
        /// </summary>
        public ActeBridge(ActeElementCCAM acte, string numdent)
        {
            RefActe = acte.RefActe;
            CodeCCAM = acte.CodeCCAM;
            Libelle = acte.Libelle;
            NumerosDents = numdent;
            
            Rembousement = acte.Rembousement;
            TarifStandard = acte.TarifStandard;
            TarifCMU = acte.TarifCMU;
            Depassement = DepassementBridge.NR;
        }

    }
}
