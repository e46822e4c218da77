/*
 * Bundles an FseVM with an FseMatchDictionaryVM so both travel as one parameter.
 */
namespace SuiviTPLib.Models
{
    public class AssociateCommandParameterVM
    {
        public FseVM FactureARapproche { get; set; }
        public FseMatchDictionaryVM FactureQuiMacth { get; set; }       
    }
}
