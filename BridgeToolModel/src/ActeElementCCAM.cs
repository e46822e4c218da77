/*
 * Describes one CCAM act with its code and label, pillar and intermediate counts and materials, a
 * position value and three amounts; ActeBridge copies part of it.
 */
namespace BridgeToolModel
{
    public class ActeElementCCAM
    {
        public string RefActe { get; set; }
        public string CodeCCAM { get; set; }
        public string Libelle { get; set; }

        public int nbPilier { get; set; }
        public int nbInter { get; set; }
        public bool PilierMetal { get; set; }
        public bool PilierCeram { get; set; }
        public bool InterMetal { get; set; }
        public bool InterCeram { get; set; }

        public int positionnement { get; set; }

        public double Rembousement { get; set; }
        public double TarifCMU { get; set; }
        public double TarifStandard { get; set; }

        /// <summary>
        /// Anything displaying the object through ToString shows RefActe, or null while RefActe is
        /// unset.
        /// </summary>
        public override string ToString()
        {
            return RefActe;
        }
    }
}
