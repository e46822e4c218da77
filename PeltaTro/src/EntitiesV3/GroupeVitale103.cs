using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    /// Card data group with three sets of number, code and identification (unsuffixed, _1 and _2).
    /// Each set keeps the widths 10, 3 and 10, and the storage names follow the same suffixes.
    /// </summary>
    public class GroupeVitale103
    {
        /// <summary>
        /// Numero du demandeur d'accord prealable (10)
        /// </summary>
        [MaxLength(10)]
        [CaldelixConversion("DestAT")]
        public string DestAT { get; set; }

        ///<summary>
        /// Code du demandeur d'accord prealable (3)
        /// </summary>
        /// <value>Retourne le code du service.</value>
        [MaxLength(3)]
        [CaldelixConversion("CodeAT")]
        public string CodeAT { get; set; }

        ///<summary>
        /// Identification demandeur d'accord prealable (10)
        /// </summary>
        /// <value>Retourne IdentAT du service.</value>
        [MaxLength(10)]
        [CaldelixConversion("IdentAT")]
        public string IdentAT { get; set; }

        /// <summary>
        /// Numero du demandeur d'accord prealable 1 (10)
        /// </summary>
        [MaxLength(10)]
        [CaldelixConversion("DestAT_1")]
        public string DestAT_1 { get; set; }

        ///<summary>
        /// Code du demandeur d'accord prealable 1 (3)
        /// </summary>
        /// <value>Retourne le code du service.</value>
        [MaxLength(3)]
        [CaldelixConversion("CodeAT_1")]
        public string CodeAT_1 { get; set; }

        ///<summary>
        /// Identification demandeur d'accord prealable 1 (10)
        /// </summary>
        /// <value>Retourne IdentAT du service.</value>
        [MaxLength(10)]
        [CaldelixConversion("IdentAT_1")]
        public string IdentAT_1 { get; set; }

        /// <summary>
        /// Numero du demandeur d'accord prealable 2 (10)
        /// </summary>
        [MaxLength(10)]
        [CaldelixConversion("DestAT_2")]
        public string DestAT_2 { get; set; }

        ///<summary>
        /// Code du demandeur d'accord prealable 2 (3)
        /// </summary>
        /// <value>Retourne le code du service.</value>
        [MaxLength(3)]
        [CaldelixConversion("CodeAT_2")]
        public string CodeAT_2 { get; set; }

        ///<summary>
        /// Identification demandeur d'accord prealable 2 (10)
        /// </summary>
        /// <value>Retourne IdentAT du service.</value>
        [MaxLength(10)]
        [CaldelixConversion("IdentAT_2")]
        public string IdentAT_2 { get; set; }



        // Pour la clonage de la classe pour traitement prix des LDV
        public GroupeVitale103 DeepCopy()
        {
            // The clone shares only immutable strings with the source, so editing one set on the
            // copy leaves the original untouched.
            GroupeVitale103 gp103 = (GroupeVitale103)this.MemberwiseClone();
            // Callers get a separate instance and can change it without affecting the group held
            // by the card.
            return gp103;
        }
    }
}
