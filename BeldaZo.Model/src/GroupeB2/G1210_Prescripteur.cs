using System;

namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Prescripteur
    /// </summary>
    public class G1211_PrescripteurExec : GroupeBase
    {
        /// <summary>
        /// Numéro de facturation PS
        /// </summary>
        [DataInGroupSV(0)]
        public string NumeroFactPSLiberal { get; set; }
        /// <summary>
        /// Clé de facturation PS
        /// </summary>
        [DataInGroupSV(1)]
        public string CleFactPSLiberal { get; set; }
        /// <summary>
        /// Date de prescription
        /// </summary>
        [DataInGroupSV(2)]
        public DateTime? DatePrescription { get; set; }
        /// <summary>
        /// Numéro prescription
        /// </summary>
        [DataInGroupSV(3)]
        public string NumeroPrescription { get; set; }
        /// <summary>
        /// Numéro RPPS
        /// </summary>
        [DataInGroupSV(4)]
        public string NumeroRPPSLiberal { get; set; }
        /// <summary>
        /// Clé RPPS
        /// </summary>
        [DataInGroupSV(5)]
        public string CleRPPSLiberal { get; set; }
        /// <summary>
        /// Numéro structure
        /// </summary>
        [DataInGroupSV(6)]
        public string NumeroStructurePSLiberal { get; set; }
    }

    /// <summary>
    /// Prescripteur d'acte dentaire
    /// </summary>
    public class G1212_PrescripteurDent : GroupeBase
    {
        /// <summary>
        /// Date début
        /// </summary>
        [DataInGroupSV(0)]
        public DateTime? DateDebut { get; set; }
    }

    /// <summary>
    /// Prescripteur salarié
    /// </summary>
    public class G1213_PrescripteurExecSalarie : GroupeBase
    {
        /// <summary>
        /// Numéro de facturation PS
        /// </summary>
        [DataInGroupSV(0)]
        public string NumeroFactPSSalarie { get; set; }
        /// <summary>
        /// Clé de facturation PS
        /// </summary>
        [DataInGroupSV(1)]
        public string CleFactPSSalarie { get; set; }
        /// <summary>
        /// Code spécialité médecin salarié
        /// </summary>
        [DataInGroupSV(2)]
        public string CodeSpecialiteSalarie { get; set; }
        /// <summary>
        /// Date de prescription
        /// </summary>
        [DataInGroupSV(3)]
        public DateTime? DatePrescription { get; set; }
        /// <summary>
        /// Numéro prescription
        /// </summary>
        [DataInGroupSV(4)]
        public string NumeroPrescription { get; set; }
        /// <summary>
        /// Numéro RPPS
        /// </summary>
        [DataInGroupSV(5)]
        public string NumeroRPPSSalarie { get; set; }
        /// <summary>
        /// Clé RPPS
        /// </summary>
        [DataInGroupSV(6)]
        public string CleRPPSSalarie { get; set; }
    }

    /// <summary>
    /// Identification arrêt travail
    /// </summary>
    public class G1220_ArretTravail : GroupeBase
    {
        /// <summary>
        /// Nombre de jours AT
        /// </summary>
        [DataInGroupSV(0)]
        public string NombreJoursAT { get; set; }
        /// <summary>
        /// Date fin AT
        /// </summary>
        [DataInGroupSV(1)]
        public DateTime? DateFinAT { get; set; }
    }
}
