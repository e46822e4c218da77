namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Implicit values follow declaration order; inserting a member shifts every later number.
    /// </summary>
    public enum EnumSRTCommand
    {
        /// <summary>
        /// Pour les actes CCAM, DP = "C"
        /// </summary>
        CCAM_1,
        /// <summary>
        /// Pour les actes CCAM, DP = "K"
        /// </summary>
        CCAM_2,
        /// <summary>
        /// Pour les actes CCAM, DP = "V"
        /// </summary>
        CCAM_3,
        /// <summary>
        /// Members with suffixes such as a or _1 are separate codes; they are not variants of one
        /// another by value.
        /// </summary>
        CCAM_4a,
        /// <summary>
        /// Dentaire, hors Chirurgie Implantaire TIPS
        /// </summary>
        CCAM_5,
        /// <summary>
        /// Dentaire, hors Chirurgie Implantaire SPS
        /// </summary>
        CCAM_6,
        /// <summary>
        /// Dentaire, Indemnités Forfaitaires
        /// </summary>
        CCAM_7,
        /// <summary>
        /// Dentaire, Chirurgie Implantaire TIPS
        /// </summary>
        CCAM_8,
        /// <summary>
        /// Dentaire, Chirurgie Implantaire SPS
        /// </summary>
        CCAM_9,
        /// <summary>
        /// Dentaire, Chirurgie Implantaire SPS Noyan Implant
        /// </summary>
        CCAM_9_1,
        /// <summary>
        /// Order here fixes the numbers; add new commands at the end if values are persisted.
        /// </summary>
        CCAM_10,
        CCAM_11,
        CCAM_12,
        CCAM_13,
        CCAM_14,
        CCAM_15,
        CCAM_16a,
        CCAM_18,
        CCAM_19,
        CCAM_20,
        CCAM_22,
        CCAM_24,
        CCAM_25,
        CCAM_30_1,
        CCAM_32a,
        CCAM_37,
        CCAM_39,
        CCAM_40a,
        CCAM_41,
        CCAM_42,
        CCAM_43a,
        CCAM_44,
        CCAM_45,
        CCAM_46,
        CCAM_47a,
        CCAM_52a,
        /// <summary>
        /// Actes bio TB mensuelle / Code (CL1 = "B") et quantitatif (CL2 = "P1")
        /// </summary>
        TB02_1,
        /// <summary>
        /// Actes bio TB mensuelle / Code (CL1 = "B") et quantitatif (CL2 = "P2")
        /// </summary>
        TB02_2,
        /// <summary>
        /// Forfait technique de telecardiologie
        /// </summary>
        TB06_1,
        /// <summary>
        /// Forfait Technique de télésurveillance spécifique
        /// </summary>
        TB06_2,
        /// <summary>
        /// Forfait d'expertise et d'évaluation initiale en télésurveillance (1er Prescripteur)
        /// </summary>
        TB07_1,
        /// <summary>
        /// Forfait d'expertise et d'évaluation initiale en télésurveillance (Prescription secondaire)
        /// </summary>
        TB08_1,
        /// <summary>
        /// Forfait d'expertise et d'évaluation initiale en télésurveillance en cours de suivi et/ou ré-évaluation en télésurveillance
        /// </summary>
        TB09_1,
        /// <summary>
        /// Services d'aide et d'accompagnement, en cours de suivi
        /// </summary>
        TB10_1,
        /// <summary>
        /// Services d'aide et d'accompagnement, ré-éval SRT
        /// </summary>
        TB10_2,
        /// <summary>
        /// Acte de télésurveillance pour la prise en charge du patient insuffisant cardiaque (PIC), en cours de suivi
        /// </summary>
        TB11_1,
        /// <summary>
        /// Acte de télésurveillance pour la prise en charge du patient insuffisant cardiaque (PIC), ré-évaluation
        /// </summary>
        TB11_2,
        /// <summary>
        /// Acte de télésurveillance pour la prise en charge du patient insuffisant cardiaque (PIC), complexe avec décompensation cardiaque
        /// </summary>
        TB11_3,
        /// <summary>
        /// Acte de télésurveillance pour la prise en charge d'un patient en insuffisance rénale chronique dialysé, en cours de suivi
        /// </summary>
        TB12_1,
        /// <summary>
        /// Acte de télésurveillance pour la prise en charge d'un patient en insuffisance rénale chronique dialysé, en ré-évaluation SRT
        /// </summary>
        TB12_2,
        /// <summary>
        /// Acte de télésurveillance de prise en charge d'un patient insuffisant respiratoire chronique appareillé, en cours de suivi
        /// </summary>
        TB13_1,
        /// <summary>
        /// Acte de télésurveillance de prise en charge d'un patient ayant une maladie respiratoire chronique grave nécessitant une oxygénothérapie de longue durée en ambulatoire ou en insuffisance respiratoire chronique, en cours de suivi
        /// </summary>
        TB15_1,
        /// <summary>
        /// Acte de télésurveillance de prise en charge d'un patient ayant une maladie respiratoire chronique grave nécessitant une oxygénothérapie de longue durée en ambulatoire ou en insuffisance respiratoire chronique, en ré-évaluation SRT
        /// </summary>
        TB15_2,
        /// <summary>
        /// Acte de télésurveillance pour la prise en charge d'un patient cardiaque implanté
        /// </summary>
        TB19_1,
        /// <summary>
        /// Acte de télésurveillance pour la prise en charge d'un patient apnéique équipé d'un dispositif respiratoire à titration automatique
        /// </summary>
        TB20_1,
        /// <summary>
        /// Acte de télésurveillance pour la prise en charge d'un patient apnéique équipé d'un dispositif respiratoire à titration automatique en ré-évaluation SRT
        /// </summary>
        TB21_1,
        /// <summary>
        /// forfait d'expertise pluridisciplinaire en situation complexe à partir de la neuvième (9ème) journée de télésurveillance après achèvement d'une ou plusieurs hospitalisations
        /// </summary>
        TB22_3,
        /// <summary>
        /// Forfait de sauvegarde, stockage, accès aux données, traitement post-acte et dispositification au-delà d'une année de fonctionnement
        /// </summary>
        TB23
    }
}
