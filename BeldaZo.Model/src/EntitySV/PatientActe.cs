using System;

namespace PeltaTro.EntitySV
{
    /// <summary>
    /// Classe utilisée pour adapter les données de l'application Cyvelix au format SIS-V
    /// </summary>
    public class PatientActe
    {
        #region Properties

        /// <summary>
        /// ID 
        /// </summary>
        public int PatientActeID { get; set; }

        /// <summary>
        /// ID de la table IndMnuREF
        /// </summary>
        public int PraticienID { get; set; }

        /// <summary>
        /// ID de la table SCHEMADENTAIRE
        /// </summary>
        public int SchemaDentaireID { get; set; }

        /// <summary>
        /// Ref sur la table NomenclatureActe
        /// </summary>
        public int? NomenclatureActeID { get; set; }

        /// <summary>
        /// Ref sur la table QualDep
        /// </summary>
        public int? QualDepID { get; set; }

        /// <summary>
        /// FK vers NatureImputationCode
        /// </summary>
        public string TypeFactActeCode { get; set; }

        /// <summary>
        /// Date à laquelle l'acte a été réalisé
        /// </summary>
        public DateTime? DateRealise { get; set; }

        /// <summary>
        /// hérité de la table NomenclatureActe
        /// </summary>
        public string CodeActe { get; set; }

        /// <summary>
        /// hérité de la table NomenclatureActe
        /// </summary>
        public byte? ActiviteCode { get; set; }

        /// <summary>
        /// hérité de la table NomenclatureActe
        /// </summary>
        public byte? PhaseCode { get; set; }

        /// <summary>
        /// Utilisé dans SIS-V pour la conversion NGAP
        /// </summary>
        public bool EstNGAP { get; set; }

        /// <summary>
        /// Utilisé dans SIS-V pour Tarif libre
        /// </summary>
        public bool? EstTarifNomenclature { get; set; }

        /// <summary>
        /// Utilisé dans SIS-V pour Tarif libre
        /// </summary>
        public decimal? Tarif { get; set; }

        /// <summary>
        /// Free text; no format is enforced here.
        /// </summary>
        public string ReglesForcees { get; set; }

        #endregion
    }
}
