/*
 * Group 3311 result for one prestation, six length-prefixed fields in index order; strings are
 * trimmed and cut at the first NUL, and a non-numeric prestation number reads as 0.
 */
namespace PeltaTro.GroupeB2
{
    public class G3311_Compatibilite_Acte : GroupeBase
    {
        [DataInGroupSV(0)]
        public int NumeroPrestation { get; set; }

        [DataInGroupSV(1)]
        public string IsCompatible { get; set; }

        [DataInGroupSV(2)]
        public string CodeDiagnostic { get; set; }

        [DataInGroupSV(3)]
        public string LibelleDiagnostic { get; set; }

        [DataInGroupSV(4)]
        public string CodeActeIncompatible { get; set; }

        [DataInGroupSV(5)]
        public string CodeProcedureActe { get; set; }
    }
}
