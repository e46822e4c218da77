using System;

namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Organisme complémentaire
    /// </summary>
    public class G1321_AMC : GroupeBase
    {
        /// <summary>
        /// Type Contrat
        /// </summary>
        [DataInGroupSV(0)]
        public string TypeContrat { get; set; }
        /// <summary>
        /// Numéro AMC
        /// </summary>
        [DataInGroupSV(1)]
        public string NumeroAMC { get; set; }
        /// <summary>
        /// Numéro d'adhérent à l'AMC
        /// </summary>
        [DataInGroupSV(2)]
        public string NumeroAdherent { get; set; }
        /// <summary>
        /// Données complémentaires de la zone 1
        /// </summary>
        [DataInGroupSV(3)]
        public string DonneesComplZone1 { get; set; }
        /// <summary>
        /// Données complémentaires de la zone 2
        /// </summary>
        [DataInGroupSV(4)]
        public string DonneesComplZone2 { get; set; }
        /// <summary>
        /// Numéro EDI de l'AMC
        /// </summary>
        [DataInGroupSV(5)]
        public string NumeroEDI { get; set; }
        /// <summary>
        /// Code application
        /// </summary>
        [DataInGroupSV(6)]
        public string CodeApplication { get; set; }
        /// <summary>
        /// Code routage AMC
        /// </summary>
        [DataInGroupSV(7)]
        public string CodeRoutage { get; set; }
        /// <summary>
        /// Nom de domaine de l'AMC
        /// </summary>
        [DataInGroupSV(8)]
        public string Domaine { get; set; }
        /// <summary>
        /// Indicateur traitement AMC
        /// </summary>
        [DataInGroupSV(9)]
        public string IndicateurTraitement { get; set; }
        /// <summary>
        /// Identifiant hôte AMC
        /// </summary>
        [DataInGroupSV(10)]
        public string IdHote { get; set; }
        /// <summary>
        /// Identifiant assuré à l'AMC
        /// </summary>
        [DataInGroupSV(11)]
        public string IdAssureAMC { get; set; }
        /// <summary>
        /// Zone Suppl. Non Certifiée
        /// </summary>
        [DataInGroupSV(12)]
        public string ZoneSupplNonCertifie { get; set; }
    }
}
