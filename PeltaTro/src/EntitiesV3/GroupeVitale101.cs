using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    /// Card data group whose string fields map to storage fields by CaldelixConversion name, each capped
    /// by MaxLength for the record layout.
    /// </summary>
    public class GroupeVitale101
    {
        ///<summary>
        /// Date de validite de la carte CPS (JJMMAAAAchh)
        /// </summary>
        /// <value>Retourne la date de validite de la carte.</value>
        [MaxLength(13)]
        [CaldelixConversion("ValiditeCarte")]
        public string ValiditeCarte { get; set; }

        ///<summary>
        /// Reserve Usage Futur 1 (NULL)
        /// </summary>
        /// <value>Retourne la réserve usage futur 1.</value>
        [MaxLength(2)]
        [CaldelixConversion("RUF1")]
        public string RUF1 { get; set; }

        ///<summary>
        /// Reserve Usage Futur 2 (NULL)
        /// </summary>
        /// <value>Retourne la réserve usage futur 2.</value>
        [MaxLength(25)]
        [CaldelixConversion("RUF2")]
        public string RUF2 { get; set; }

        ///<summary>
        /// Informations administratives code identification executant (NULL)
        /// </summary>
        /// <value>Retourne le code identificant de l'executant.</value>
        [MaxLength(11)]
        [CaldelixConversion("admin")]
        public string admin { get; set; }

        ///<summary>
        /// Reserve Usage Futur 1 (NULL)
        /// </summary>
        /// <value>Retourne la réserve usage futur 1.</value>
        [MaxLength(2)]
        [CaldelixConversion("TypeRUF")]
        public string TypeRUF { get; set; }

        ///<summary>
        /// Reserve Usage futur 1.
        /// </summary>
        [MaxLength(56)]
        [CaldelixConversion("RUF_Famille")]
        public string RUF_Famille { get; set; }



        // Pour la clonage de la classe pour traitement prix des LDV
        public GroupeVitale101 DeepCopy()
        {
            // MemberwiseClone is enough for a full copy here because every field is a string, and
            // strings are immutable, so sharing them between copies cannot leak changes.
            GroupeVitale101 gp101 = (GroupeVitale101)this.MemberwiseClone();
            // The copy is independent of the original, so price handling may change its fields
            // freely.
            return gp101;
        }
    }
}
