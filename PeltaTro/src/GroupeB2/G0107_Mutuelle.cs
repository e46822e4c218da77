/*
 * Stores six strings at positions 0 to 5 and splits IdentificationMutuelleSV at its eighth
 * character into two read-only parts.
 */
namespace PeltaTro.GroupeB2
{
    public class G0107_Mutuelle : GroupeBase
    {
        [DataInGroupSV(0)]
        public string IdentificationMutuelleSV { get; set; }

        [DataInGroupSV(1)]
        public string Garanties { get; set; }

        [DataInGroupSV(2)]
        public string IndicateurTraitement { get; set; }

        [DataInGroupSV(3)]
        public string TypeServices { get; set; }

        [DataInGroupSV(4)]
        public string Services { get; set; }

        [DataInGroupSV(5)]
        public string CodeSTS { get; set; }

        public string IdentificationMutuelle
        {
            get
            {
                // A 12-character value gives its first 8 here and its last 4 from
                // IdentificationContrat. A value of 8 characters or fewer, or null, comes back
                // unchanged.
                if (IdentificationMutuelleSV != null && IdentificationMutuelleSV.Length > 8)
                    return IdentificationMutuelleSV.Substring(0, 8);

                return IdentificationMutuelleSV;
            }
        }

        public string IdentificationContrat
        {
            get
            {
                // Returns string.Empty, never null, when nothing lies past the eighth character.
                if (IdentificationMutuelleSV != null && IdentificationMutuelleSV.Length > 8)
                    return IdentificationMutuelleSV.Substring(8);

                return string.Empty;
            }
        }
    }
}
