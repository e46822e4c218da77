using System;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    /// Card data group for service processing: processing code, service type, services and STS
    /// code.
    /// </summary>
    public class GroupeVitale107
    {
        
        ///<summary>
        /// Code traitement par service CMUC
        /// </summary>
        /// <value>Retourne le code traitement par service CMUC.</value>
        [MaxLength(3)]
        [CaldelixConversion("TrtMutuelle")]
        public string TrtMutuelle { get; set; }

        ///<summary>
        /// Type du service 
        /// </summary>
        /// <value>Retourne le type du service</value>
        [MaxLength(2)]
        [CaldelixConversion("TypeService")]
        public string TypeService { get; set; }

        ///<summary>
        /// Service 
        /// </summary>
        /// <value>Retourne le service</value>
        [MaxLength(18)]
        [CaldelixConversion("Services")]
        public string Services { get; set; }

        ///<summary>
        /// Code STS
        /// </summary>
        /// <value>Retourne le code STS</value>
        [MaxLength(2)]
        [CaldelixConversion("CodeSTS")]
        public string CodeSTS { get; set; }



        // Pour la clonage de la classe pour traitement prix des LDV
        public GroupeVitale107 DeepCopy()
        {
            // MemberwiseClone copies the string references, and since strings are immutable the
            // copy is independent.
            GroupeVitale107 gp107 = (GroupeVitale107)this.MemberwiseClone();
            return gp107;
        }

    }
}
