/*
 * Pairs an FseVM with an EnumMathFacture score value for that entry.
 */
namespace SuiviTPLib.Models
{   
    public class FseMatchDictionaryVM
    {
        public FseVM Facture { get; set; }
        public EnumMathFacture MatchScore { get; set; }
    }
}
