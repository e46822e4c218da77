/*
 * Lists the DMP document class codes; each carries a French label in the DataAnnotations Display
 * attribute, which code reading that attribute can show in place of the member name.
 */
namespace PeltaTro.DMP
{
    public enum DMPClasseCode
    {
        #region Documents médicaux
        /// <summary>
        /// Values are explicit and not contiguous, so casting an integer such as 12 gives a value
        /// with no member; Enum.IsDefined detects this.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "Comptes rendus")]
        Report = 10,
        [System.ComponentModel.DataAnnotations.Display(Name = "Synthèses")]
        Synthesis = 11,
        #endregion

        #region Documents d'imagerie médicaux
        [System.ComponentModel.DataAnnotations.Display(Name = "Imagerie médicale")]
        MedicalImaging = 31,
        #endregion

        #region Documents de soins et de prévention
        [System.ComponentModel.DataAnnotations.Display(Name = "Prescriptions")]
        Prescription = 42,
        [System.ComponentModel.DataAnnotations.Display(Name = "Dispensations")]
        Dispensation = 43,
        [System.ComponentModel.DataAnnotations.Display(Name = "Plans ou protocoles de soins")]
        TreatmentPlan = 44,
        [System.ComponentModel.DataAnnotations.Display(Name = "Traitements administrés")]
        TreatmentAdministered = 45,
        #endregion

        #region Documents administratifs
        [System.ComponentModel.DataAnnotations.Display(Name = "Certificats et déclarations")]
        Certification = 52,
        [System.ComponentModel.DataAnnotations.Display(Name = "Données de remboursement")]
        ReinbursementData = 60,
        #endregion

        #region Données et documents non médicaux
        /// <summary>
        /// 90 is the only member in the non-medical region.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "Autres documents")]
        OtherDocument = 90,
        #endregion
    }
}
