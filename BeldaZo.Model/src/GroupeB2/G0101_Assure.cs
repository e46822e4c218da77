using System;

namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Informations sur la carte de l'assuré
    /// </summary>
    public class G0101_Assure : GroupeBase
    {
        /// <summary>
        /// Type de carte utilisée
        /// </summary>
        [DataInGroupSV(0)]
        public string TypeCarte { get; set; }
        /// <summary>
        /// Numéro de série de la CPS
        /// </summary>
        [DataInGroupSV(1)]
        public string NumeroSerieCarte { get; set; }
        /// <summary>
        /// Date de fin de la validité de la carte
        /// </summary>
        [DataInGroupSV(2)]
        public DateTime? DateFinValiditeCarte { get; set; }
        /// <summary>
        /// Données administratives RUF1
        /// </summary>
        [DataInGroupSV(3)]
        public string DonneesAdminRUF1 { get; set; }
        /// <summary>
        /// Données administratives RUF2
        /// </summary>
        [DataInGroupSV(4)]
        public string DonneesAdminRUF2 { get; set; }
        /// <summary>
        /// Données administratives RUF3
        /// </summary>
        [DataInGroupSV(5)]
        public string DonneesAdminRUF3 { get; set; }
        /// <summary>
        /// Type de l'identification du porteur de la carte
        /// </summary>
        [DataInGroupSV(6)]
        public string TypeIdPorteurCarte { get; set; }
        /// <summary>
        /// NIR sécurité sociale du porteur de la carte
        /// </summary>
        [DataInGroupSV(7)]
        public string NumeroSecu { get; set; }
        /// <summary>
        /// Clé de vérification du NIR sécurité sociale du porteur de la carte
        /// </summary>
        [DataInGroupSV(8)]
        public string CleNumeroSecu { get; set; }
        /// <summary>
        /// Code organisme AMO - Régime
        /// </summary>
        [DataInGroupSV(9)]
        public string CodeRegime { get; set; }
        /// <summary>
        /// Code organisme AMO - Caisse
        /// </summary>
        [DataInGroupSV(10)]
        public string CodeCaisse { get; set; }
        /// <summary>
        /// Code organisme AMO - Centre
        /// </summary>
        [DataInGroupSV(11)]
        public string CodeCentre { get; set; }
        /// <summary>
        /// Code organisme AMO - Gestion
        /// </summary>
        [DataInGroupSV(12)]
        public string CodeGestion { get; set; }
        /// <summary>
        /// Donnée spécifique porteur de carte
        /// </summary>
        [DataInGroupSV(13)]
        public string DonneesRUFFamille { get; set; }
    }
}
