using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    /// Card data group holding a single 116-character reserved field.
    /// </summary>
    public class GroupeVitale111
    {
        ///<summary>
        /// Reserve Usage Futur.
        /// </summary>
        [MaxLength(116)]
        [CaldelixConversion("RUF")]
        public string RUF { get; set; } // Espace vide



        // Pour la clonage de la classe pour traitement prix des LDV
        public GroupeVitale111 DeepCopy()
        {
            // A copy of a one-string object needs nothing beyond MemberwiseClone.
            GroupeVitale111 gp111 = (GroupeVitale111)this.MemberwiseClone();
            return gp111;
        }
    }
}
