/*
 * Pairs a transfer reference with one invoice and a cashed flag, all null or false initially.
 */
namespace SuiviTPLib.Models
{
    public class VirementFactureVM
    {
        public ReferenceVirement ReferenceVirement { get; set; }
        public FseVM Facture102 { get; set; }
        public bool VirementEncaisse { get; set; }
        public VirementFactureVM()
        {

        }
    }
}
