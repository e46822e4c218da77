namespace PeltaTro.DMP
{
    /// <summary>
    /// ENumération des types d'identifiants pouvant être utilisés pour SearchPatient
    /// </summary>
    public enum DMPInternalIdType
    {
        /// <summary>
        /// Values 1–6 identify the person directly. Values 7–12 are the Internal variants of the
        /// same identifier kinds.
        /// </summary>
        InsPatient = 1,
        InscPatient = 2,
        Rpps = 3,
        Adeli = 4,
        Sirius = 5, 
        StudentNumber = 6,
        InternalAdeliNumber = 7, 
        InternalFinessNumber = 8,
        InternalSirenNumber = 9, 
        InternalSiretNumber = 10,
        InternalRppsNumber = 11,
        OtherInternalNumber = 12
    }
}
