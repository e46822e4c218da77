/*
 * Holds one mutuelle group of card data, each field placed by its DataInGroupSV index, and splits
 * the combined identification value into a body identifier and a contract part.
 */
using System;

namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Droits mutuelles ouverts de l'assuré
    /// </summary>
    public class G0107_Mutuelle : GroupeBase
    {
        /// <summary>
        /// Identification mutuelle
        /// </summary>
        [DataInGroupSV(0)]
        public string IdentificationMutuelleSV { get; set; }

        /// <summary>
        /// Garanties
        /// </summary>
        [DataInGroupSV(1)]
        public string Garanties { get; set; }
        /// <summary>
        /// Indicateur traitement AMC
        /// </summary>
        [DataInGroupSV(2)]
        public string IndicateurTraitement { get; set; }
        /// <summary>
        /// Type service prioritaire
        /// </summary>
        [DataInGroupSV(3)]
        public string TypeServices { get; set; }
        /// <summary>
        /// Services
        /// </summary>
        [DataInGroupSV(4)]
        public string Services { get; set; }
        /// <summary>
        /// Code STS
        /// </summary>
        [DataInGroupSV(5)]
        public string CodeSTS { get; set; }
        public string IdentificationMutuelle
        {
            get
            {
                // The length test comes before Substring so null and short values never reach it;
                // a value of exactly eight characters is returned as is.
                if (this.IdentificationMutuelleSV != null && this.IdentificationMutuelleSV.Length > 8)
                {
                    return this.IdentificationMutuelleSV.Substring(0, 8);
                }
                return this.IdentificationMutuelleSV;
            }
        }
        public string IdentificationContrat
        {
            get
            {
                // Only a value longer than eight characters has a contract part: for
                // "ABCDEFGH1234", IdentificationMutuelle gives "ABCDEFGH" and this gives "1234";
                // otherwise the result is empty, not null.
                if (this.IdentificationMutuelleSV != null && this.IdentificationMutuelleSV.Length > 8)
                {
                    return this.IdentificationMutuelleSV.Substring(8);
                }
                return string.Empty;
            }
        }
    }
}
