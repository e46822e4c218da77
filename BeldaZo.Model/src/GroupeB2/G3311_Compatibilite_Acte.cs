/*
 * Carries, for one prestation number, the IsCompatible flag as text, a diagnostic code and label,
 * an incompatible act code and a procedure code, at positions 1 to 5.
 */
namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Mapping du groupe B3311
    /// </summary>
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
