/*
 * Carries the exoneration justification code for one act, at index 1.
 */
namespace PeltaTro.GroupeB2
{
    public class G1820_Compl_Exoneration_TM : GroupeActeBase
    {
        [DataInGroupSV(1)]
        public string CodeJustificatifExo {  get; set; }
    }
}
