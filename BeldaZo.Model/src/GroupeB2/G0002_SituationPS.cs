using System;

namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Situation PS
    /// </summary>
    public class G0002_SituationPS : GroupeBase
    {
        /// <summary>
        /// Numero de la situation de la carte
        /// </summary>
        [DataInGroupSV(0)]
        public byte NumeroSituation { get; set; }
        /// <summary>
        /// Mode d'exercice du PS
        /// </summary>
        [DataInGroupSV(1)]
        public string ModeExercice { get; set; }
        /// <summary>
        /// Statut d'exercice du PS
        /// </summary>
        [DataInGroupSV(2)]
        public string StatutExercice { get; set; }
        /// <summary>
        /// Secteur d'activité
        /// </summary>
        [DataInGroupSV(3)]
        public string SecteurActivite { get; set; }
        /// <summary>
        /// Type de l'identification de la structure de rattachement du PS
        /// </summary>
        [DataInGroupSV(4)]
        public string TypeIDStructure { get; set; }
        /// <summary>
        /// Numéro de l'identification de la structure de rattachement du PS
        /// </summary>
        [DataInGroupSV(5)]
        public string NumeroIDStructure { get; set; }
        /// <summary>
        /// Clé numero ID structure rattachement
        /// </summary>
        [DataInGroupSV(6)]
        public string CleIDStructure { get; set; }
        /// <summary>
        /// Raison sociale de la structure de rattachement
        /// </summary>
        [DataInGroupSV(7)]
        public string RaisonSociale { get; set; }
        /// <summary>
        /// Numéro de facturation du PS
        /// </summary>
        [DataInGroupSV(8)]
        public string NumeroFactPS { get; set; }
        /// <summary>
        /// Clé de facturation du ps
        /// </summary>
        [DataInGroupSV(9)]
        public string CleFactPS { get; set; }
        /// <summary>
        /// Numéro d'identification du remplacant
        /// </summary>
        [DataInGroupSV(10)]
        public string NumeroIDRemplacant { get; set; }
        /// <summary>
        /// Clé numero ID du remplacant
        /// </summary>
        [DataInGroupSV(11)]
        public string CleIDRemplacant { get; set; }
        /// <summary>
        /// Code convention
        /// </summary>
        [DataInGroupSV(12)]
        public string CodeConvention { get; set; }
        /// <summary>
        /// Code spécialité
        /// </summary>
        [DataInGroupSV(13)]
        public string CodeSpecialite { get; set; }
        /// <summary>
        /// Code zone tarifaire AMO
        /// </summary>
        [DataInGroupSV(14)]
        public string CodeZoneTarifaire { get; set; }
        /// <summary>
        /// Code zone tarifaire IK
        /// </summary>
        [DataInGroupSV(15)]
        public string CodeZoneIK { get; set; }
        /// <summary>
        /// Code agrement1
        /// </summary>
        [DataInGroupSV(16)]
        public string CodeAgrement1 { get; set; }
        /// <summary>
        /// Code agrement2
        /// </summary>
        [DataInGroupSV(17)]
        public string CodeAgrement2 { get; set; }
        /// <summary>
        /// Code agrement3
        /// </summary>
        [DataInGroupSV(18)]
        public string CodeAgrement3 { get; set; }

        /// <summary>
        /// Positions 19 and 20 carry no doc comment. The signature flags map to bool and follow the
        /// three approval codes in order.
        /// </summary>
        [DataInGroupSV(19)]
        public bool EstSignataireFacture { get; set; }

        /// <summary>
        /// Must stay right after position 19; shifting either index changes which group field fills
        /// which flag.
        /// </summary>
        [DataInGroupSV(20)]
        public bool EstSignataireLot { get; set; }
    }
}
