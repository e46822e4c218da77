using System;

namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Prestation
    /// </summary>
    public class G1610_Prestation : GroupeActeBase
    {
        /// <summary>
        /// Date d'exécution
        /// </summary>
        [DataInGroupSV(1)]
        public DateTime? DateExecution { get; set; }
        /// <summary>
        /// Lieu de l'exécution
        /// </summary>
        [DataInGroupSV(2)]
        public string LieuExecution { get; set; }
        /// <summary>
        /// Code prestation
        /// </summary>
        [DataInGroupSV(3)]
        public string CodePrestation { get; set; }
        /// <summary>
        /// Code complément prestation
        /// </summary>
        [DataInGroupSV(4)]
        public string CodeComplementPrestation { get; set; }
        /// <summary>
        /// Montant honoraires
        /// </summary>
        [DataInGroupSV(5)]
        public decimal MontantHonoraires { get; set; }
        /// <summary>
        /// Qualificatif dépense
        /// </summary>
        [DataInGroupSV(6)]
        public string QualificatifDepense { get; set; }
        /// <summary>
        /// Coefficient
        /// </summary>
        [DataInGroupSV(7)]
        public decimal Coefficient { get; set; }
        /// <summary>
        /// Quantité
        /// </summary>
        [DataInGroupSV(8)]
        public int Quantite { get; set; }
        /// <summary>
        /// Dénombrement
        /// </summary>
        [DataInGroupSV(9)]
        public int Denombrement { get; set; }
        /// <summary>
        /// Prix unitaire AMO
        /// </summary>
        [DataInGroupSV(10)]
        public decimal PrixUnitaire { get; set; }
        /// <summary>
        /// Base de remboursement AMO
        /// </summary>
        [DataInGroupSV(11)]
        public decimal BaseRemboursement { get; set; }
        /// <summary>
        /// Taux de prestation AMO
        /// </summary>
        [DataInGroupSV(12)]
        public decimal TauxPrestation { get; set; }
        /// <summary>
        /// Montant AMO prestation
        /// </summary>
        [DataInGroupSV(13)]
        public decimal MontantAMO { get; set; }
        /// <summary>
        /// Montant AMC prestation
        /// </summary>
        [DataInGroupSV(14)]
        public decimal MontantAMC { get; set; }
        /// <summary>
        /// Montant patient prestation
        /// </summary>
        [DataInGroupSV(15)]
        public decimal MontantPatient { get; set; }
    }

    /// <summary>
    /// Prestation IFD
    /// </summary>
    public class G1620_PrestationIFD : GroupeActeBase
    {
        /// <summary>
        /// Date déplacement
        /// </summary>
        [DataInGroupSV(1)]
        public DateTime? DateDeplacement { get; set; }
        /// <summary>
        /// Code prestation IFD
        /// </summary>
        [DataInGroupSV(2)]
        public string CodePrestationIFD { get; set; }
        /// <summary>
        /// Montant IFD
        /// </summary>
        [DataInGroupSV(3)]
        public decimal MontantIFD { get; set; }
        /// <summary>
        /// Quantité IFD
        /// </summary>
        [DataInGroupSV(4)]
        public int QuantiteIFD { get; set; }
        /// <summary>
        /// Prix unitaire ù IFD
        /// </summary>
        [DataInGroupSV(5)]
        public decimal PrixUnitaireIFD { get; set; }
        /// <summary>
        /// Base remboursement IFD
        /// </summary>
        [DataInGroupSV(6)]
        public decimal BaseRemboursementIFD { get; set; }
        /// <summary>
        /// Taux de prestation IFD
        /// </summary>
        [DataInGroupSV(7)]
        public decimal TauxPrestationIFD { get; set; }
        /// <summary>
        /// Montant AMO prestation IFD
        /// </summary>
        [DataInGroupSV(8)]
        public decimal MontantAMO_IFD { get; set; }
        /// <summary>
        /// Montant AMC prestation IFD
        /// </summary>
        [DataInGroupSV(9)]
        public decimal MontantAMC_IFD { get; set; }
        /// <summary>
        /// Qualificatif IFD
        /// </summary>
        [DataInGroupSV(10)]
        public string QualificatifIFD { get; set; }
        /// <summary>
        /// Montant patient prestation IFD
        /// </summary>
        [DataInGroupSV(11)]
        public decimal MontantPatientIFD { get; set; }
    }

    /// <summary>
    /// Prestation IK
    /// </summary>
    public class G1630_PrestationIK : GroupeActeBase
    {
        /// <summary>
        /// Date déplacement
        /// </summary>
        [DataInGroupSV(1)]
        public DateTime? DateDeplacement { get; set; }
        /// <summary>
        /// Code prestation IK
        /// </summary>
        [DataInGroupSV(2)]
        public string CodePrestationIK { get; set; }
        /// <summary>
        /// Nombre de kilomètre
        /// </summary>
        [DataInGroupSV(3)]
        public int NombreKilometre { get; set; }
        /// <summary>
        /// Montant IK
        /// </summary>
        [DataInGroupSV(4)]
        public decimal MontantIK { get; set; }
        /// <summary>
        /// Prix unitaire IK
        /// </summary>
        [DataInGroupSV(5)]
        public decimal PrixUnitaireIK { get; set; }
        /// <summary>
        /// Base de remboursement IK
        /// </summary>
        [DataInGroupSV(6)]
        public decimal BaseRemboursementIK { get; set; }
        /// <summary>
        /// Taux prestation IK
        /// </summary>
        [DataInGroupSV(7)]
        public decimal TauxPrestationIK { get; set; }
        /// <summary>
        /// Montant AMO prestation IK
        /// </summary>
        [DataInGroupSV(8)]
        public decimal MontantAMO_IK { get; set; }
        /// <summary>
        /// Montant AMC prestation IK
        /// </summary>
        [DataInGroupSV(9)]
        public decimal MontantAMC_IK { get; set; }
        /// <summary>
        /// Qualificatif IK
        /// </summary>
        [DataInGroupSV(10)]
        public string QualificatifIK { get; set; }
        /// <summary>
        /// montant patient prestation
        /// </summary>
        [DataInGroupSV(11)]
        public decimal MontantPatientIK { get; set; }
    }
}
