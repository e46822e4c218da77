using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    /// Card data group holding a service code and its validity window, with dates kept as
    /// 13-character strings.
    /// </summary>
    public class GroupeVitale102
    {
        ///<summary>
        /// Code du service (code specialite medicale)
        /// </summary>
        /// <value>Retourne le code du service.</value>
        [MaxLength(3)]
        [CaldelixConversion("CodeService")]
        public string CodeService { get; set; }

        ///<summary>
        /// Date debut de validite prestation CPS.
        /// </summary>
        [MaxLength(13)]
        [CaldelixConversion("DebutService")]
        public string DebutService { get; set; }

        ///<summary>
        /// Date fin de validite prestation CPS
        /// </summary>
        /// <value>Retourne le FinService.</value>
        [MaxLength(13)]
        [CaldelixConversion("FinService")]
        public string FinService { get; set; }



        // Pour la clonage de la classe pour traitement prix des LDV
        public GroupeVitale102 DeepCopy()
        {
            // All members are strings, so this shallow clone already behaves as a deep copy.
            GroupeVitale102 gp102 = (GroupeVitale102)this.MemberwiseClone();
            return gp102;
        }
    }
}
