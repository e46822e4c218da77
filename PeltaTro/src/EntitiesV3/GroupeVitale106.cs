using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    /// Card data group with a rights validity window plus the ALD and situation codes, limited to 2
    /// and 5 characters.
    /// </summary>
    public class GroupeVitale106
    {

        ///<summary>
        /// Debut de validite
        /// </summary>
        /// <value>Retourne le debut de la validité.</value>
        [MaxLength(13)]
        [CaldelixConversion("DebutDroit")]
        public string DebutDroit { get; set; }

        ///<summary>
        /// Fin de validité.
        /// </summary>
        [MaxLength(13)]
        [CaldelixConversion("FinDroit")]
        public string FinDroit { get; set; }

        /// <value>Retourne CodeALD.</value>
        [MaxLength(2)]
        [CaldelixConversion("CodeALD")]
        public string CodeALD { get; set; }

        /// <value>Retourne CodeSituation.</value>
        [MaxLength(5)]
        [CaldelixConversion("CodeSituation")]
        public string CodeSituation { get; set; }



        // Pour la clonage de la classe pour traitement prix des LDV
        public GroupeVitale106 DeepCopy()
        {
            // String-only members make this shallow clone a full copy.
            GroupeVitale106 gp106 = (GroupeVitale106)this.MemberwiseClone();
            return gp106;
        }
    }
}
