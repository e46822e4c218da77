using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    /// Card data group for the certified registration number, its key and date, and the AMO service
    /// code with its validity dates and reserve.
    /// </summary>
    public class GroupeVitale104
    {
        ///<summary>
        /// Numero d'inscription certifie
        /// </summary>
        /// <value>Retourne le numero d'inscription certifie.</value>
        [MaxLength(14)]
        [CaldelixConversion("NIRCertifie")]
        public string NIRCertifie { get; set; }

        ///<summary>
        /// Cle du numero d'inscription certifie.
        /// </summary>
        [MaxLength(3)]
        [CaldelixConversion("CleNIRCertifie")]
        public string CleNIRCertifie { get; set; }

        ///<summary>
        /// Date du NIRCertifie
        /// </summary>
        /// <value>Retourne la date du NIRCertifie.</value>
        [MaxLength(13)]
        [CaldelixConversion("DateNIRCertifie")]
        public string DateNIRCertifie { get; set; }

        ///<summary>
        /// Code Service AMO
        /// </summary>
        /// <value>Retourne le code service AMO.</value>
        [MaxLength(3)]
        [CaldelixConversion("CodeServiceAMO")]
        public string CodeServiceAMO { get; set; }

        ///<summary>
        /// Date debut AMO
        /// </summary>
        /// <value>Retourne la date debut AMO.</value>
        [MaxLength(13)]
        [CaldelixConversion("DebutServiceAMO")]        
        public string DebutServiceAMO { get; set; }

        ///<summary>
        /// Date fin AMO
        /// </summary>
        /// <value>Retourne la date fin AMO.</value>
        [MaxLength(13)]
        [CaldelixConversion("FinServiceAMO")]
        public string FinServiceAMO { get; set; }

        ///<summary>
        /// Reserve Usage Futur de la reference medicale de prise en charge.
        /// </summary>
        [MaxLength(56)]
        [CaldelixConversion("RUF_AMO")]
        public string RUF_AMO { get; set; }



        // Pour la clonage de la classe pour traitement prix des LDV
        public GroupeVitale104 DeepCopy()
        {
            // Every member is a string, so MemberwiseClone gives an independent copy. A
            // reference-type field added later would end up shared unless it is copied here by
            // hand.
            GroupeVitale104 gp104 = (GroupeVitale104)this.MemberwiseClone();
            // The returned group can be changed for price handling while the source stays
            // unchanged.
            return gp104;
        }
    }
}
