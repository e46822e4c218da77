using System;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    /// Card data group for complementary cover. Several properties use a storage name with a
    /// leading underscore (_NumAdherent, _TrtAMC, _CodeSTS, _TypeService, _Services) that differs
    /// from the property name. Renaming a property does not change its mapping, because mapping
    /// goes by the attribute string.
    /// </summary>
    public class GroupeVitale109
    {
        ///<summary>
        /// Numro deversion B2
        /// </summary>
        /// <value>Retourne le numro de version B2</value>
        [MaxLength(11)]
        [CaldelixConversion("_NumeroB2")]
        public string _NumeroB2 { get; set; }

        ///<summary>
        /// Numro EDI
        /// </summary>
        /// <value>Retourne le numro EDI</value>
        [MaxLength(20)]
        [CaldelixConversion("NumeroEDI")]
        public string NumeroEDI { get; set; }

        ///<summary>
        /// Numero Adherent
        /// </summary>
        /// <value>Retourne le numero adherent</value>
        [MaxLength(9)]
        [CaldelixConversion("_NumAdherent")]
        public string NumAdherent { get; set; }

        ///<summary>
        /// Code traitement AMC
        /// </summary>
        /// <value>Retourne le code traitement AMC</value>
        [MaxLength(3)]
        [CaldelixConversion("_TrtAMC")]
        public string TrtAMC { get; set; }

        ///<summary>
        /// Debut de validit 
        /// </summary>
        /// <value>Retourne le debut de validit </value>
        [MaxLength(13)]
        [CaldelixConversion("DebutAMC")]
        public string DebutAMC { get; set; }

        ///<summary>
        /// Fin de validit 
        /// </summary>
        /// <value>Retourne le Fin de validit </value>
        [MaxLength(13)]
        [CaldelixConversion("FinAMC")]
        public string FinAMC { get; set; }

        ///<summary>
        /// Code de routage feuille de soins (Cf (2700))
        /// </summary>
        /// <value>Retourne le code du service.</value>
        [MaxLength(3)]
        [CaldelixConversion("CodeRoutage")]
        public string CodeRoutage { get; set; }

        ///<summary>
        /// Identification hote AMC
        /// </summary>
        /// <value>Retourne l'identifiant de l'HOTE.</value>
        [MaxLength(4)]
        [CaldelixConversion("IdentHote")]
        public string IdentHote { get; set; }

        ///<summary>
        /// Domaine AMC
        /// </summary>
        /// <value>Retourne le domaine de l'AMC.</value>
        [MaxLength(21)]
        [CaldelixConversion("DomaineAMC")]
        public string DomaineAMC { get; set; }

        ///<summary>
        /// Code STS
        /// </summary>
        /// <value>Retourne Code STS.</value>
        [MaxLength(2)]
        [CaldelixConversion("_CodeSTS")]
        public string CodeSTS { get; set; }

        ///<summary>
        /// Type du service
        /// </summary>
        /// <value>Retourne le type du service.</value>
        [MaxLength(2)]
        [CaldelixConversion("_TypeService")]
        public string TypeService { get; set; }

        ///<summary>
        /// Service
        /// </summary>
        /// <value>Retourne le service</value>
        [MaxLength(18)]
        [CaldelixConversion("_Services")]
        public string Services { get; set; }



        // Pour la clonage de la classe pour traitement prix des LDV
        public GroupeVitale109 DeepCopy()
        {
            // All members are strings, so this shallow clone is already a deep copy. The
            // underscore-prefixed storage names are untouched by cloning.
            GroupeVitale109 gp109 = (GroupeVitale109)this.MemberwiseClone();
            return gp109;
        }
    }
}
