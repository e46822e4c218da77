using System;

namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Mutuelle sélectionnée par l'assuré
    /// </summary>
    public class G0109_Complementaire : GroupeBase
    {
        /// <summary>
        /// Numéro AMC
        /// </summary>
        [DataInGroupSV(0)]
        public string NumeroAMC { get; set; }
        /// <summary>
        /// numéro EDI
        /// </summary>
        [DataInGroupSV(1)]
        public string NumeroEDI { get; set; }
        /// <summary>
        /// Numéro adhérent AMC (ou numéro individu AMC)
        /// </summary>
        [DataInGroupSV(2)]
        public string NumeroAdherent { get; set; }
        /// <summary>
        /// Indicateur de traitement AMC SV (Actif, Aiguillé, SUR)
        /// </summary>
        [DataInGroupSV(3)]
        public string IndicateurTraitementAMC { get; set; }
        /// <summary>
        /// Date début AMC SV
        /// </summary>
        [DataInGroupSV(4)]
        public DateTime? DateDebutAMC { get; set; }
        /// <summary>
        /// Date fin AMC SV
        /// </summary>
        [DataInGroupSV(5)]
        public DateTime? DateFinAMC { get; set; }
        /// <summary>
        /// Code routage AMC de facturation électronique
        /// </summary>
        [DataInGroupSV(6)]
        public string CodeRoutageAMC { get; set; }
        /// <summary>
        /// Hôte AMC 
        /// </summary>
        [DataInGroupSV(7)]
        public string HoteAMC { get; set; }
        /// <summary>
        /// Domaine AMC
        /// </summary>
        [DataInGroupSV(8)]
        public string DomaineAMC { get; set; }
        /// <summary>
        /// Code STS AMC
        /// </summary>
        [DataInGroupSV(9)]
        public string CodeStsAMC { get; set; }
        /// <summary>
        /// Type services prioritaires AMC
        /// </summary>
        [DataInGroupSV(10)]
        public string TypeServicesAMC { get; set; }
        /// <summary>
        /// Services AMC, "C"
        /// </summary>
        [DataInGroupSV(11)]
        public string ServicesAMC { get; set; }
    }
}
