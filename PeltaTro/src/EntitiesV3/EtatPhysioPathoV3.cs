using System;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    /// Record of a patient's physiological state, one property per storage column named in its
    /// CaldelixConversion attribute. Each measured value has its own NC_ flag column beside it, so a
    /// zero weight, size or rate can stand apart from whether that item applies to the patient at
    /// all.
    /// </summary>
    public class EtatPhysioPathoV3
    {
        /// <summary>
        /// Obtient ou définit le numéro de patient
        /// </summary>
        [CaldelixConversion("numFiche")]
        public uint NumeroPatient { get; set; }

        /// <summary>
        /// Obtient ou définit le sexe
        /// </summary>
        [CaldelixConversion("sexe")]
        public char Sexe { get; set; }

        /// <summary>
        /// Obtient ou définit la taille du patient
        /// </summary>
        [CaldelixConversion("iTaille")]
        public short Taille { get; set; }

        /// <summary>
        /// Obtient ou définit le poids
        /// </summary>
        [CaldelixConversion("iPoids")]
        public short Poids { get; set; }

        /// <summary>
        /// Obtient ou définit la date de début de grossesse
        /// </summary>
        [CaldelixConversion("DateGrossesse", CaldelixTypeV3 = "JDATL")]
        public DateTime DateGrossesse { get; set; }

        /// <summary>
        /// Obtient ou définit le taux d'insuffisance rénale
        /// </summary>
        [CaldelixConversion("lTauxInsufRenale")]
        public int TauxInsufRenale { get; set; }

        /// <summary>
        /// Obtient ou définit l'observation
        /// </summary>
        [MaxLength(200)]
        [CaldelixConversion("observ")]
        public string Observation { get; set; }

        /// <summary>
        /// Obtient ou définit la valeur d'allaitement
        /// </summary>
        [CaldelixConversion("allaitement")]
        public byte Allaittement { get; set; }

        /// <summary>
        /// Obtient ou définit l'état de concernation du poids
        /// </summary>
        [CaldelixConversion("NC_Poids")]
        public bool IsPoidsConcerne { get; set; }

        /// <summary>
        /// Obtient ou définit l'état de concernation de la taille
        /// </summary>
        [CaldelixConversion("NC_Taille")]
        public bool IsTailleConcerne { get; set; }

        /// <summary>
        /// Obtient ou définit l'état de concernation du sexe
        /// </summary>
        [CaldelixConversion("NC_Sexe")]
        public bool IsSexeConcerne { get; set; }

        /// <summary>
        /// Obtient ou définie l'état de concernation de la grosseuse
        /// </summary>
        [CaldelixConversion("NC_Grossesse")]
        public bool IsGrossesseConcerne { get; set; }

        /// <summary>
        /// Obtient ou définit l'état de concernation de l'insuffisance renale
        /// </summary>
        [CaldelixConversion("NC_InsufRenale")]
        public bool IsInsufRenaleConcerne { get; set; }

        /// <summary>
        /// Obtient ou définie l'état de concernation de l'allaitement
        /// </summary>
        [CaldelixConversion("NC_Allaitement")]
        public bool IsAllaitementConcerne { get; set; }

        /// <summary>
        /// Obtient ou définit l'état de concernation de l'insuffisance hepatique
        /// </summary>
        [CaldelixConversion("NC_InsufHepatique")]
        public bool IsInsufHepatiqueConcerne { get; set; }

        /// <summary>
        /// Obtient ou définit la valeur de l'insuffisance hepatique
        /// </summary>
        [CaldelixConversion("InsufHepatique")]
        public byte InsufHepatique { get; set; }

        /// <summary>
        /// Taux d'insuffisance rénal de 0 a 100 coté Molra
        /// </summary>
        [CaldelixConversion("lTauxInsufRenaleMol")]
        public int TauxInsufRenaleMol { get; set; }

        /// <summary>
        /// Obtient ou définit la valeur de la grossesse
        /// </summary>
        [CaldelixConversion("IsGrossesse")]
        public bool IsGrossesse { get; set; }

        /// <summary>
        /// Obtient ou définit la valeur de l'allaitement
        /// </summary>
        [CaldelixConversion("IsAllaitement")]
        public bool IsAllaitement { get; set; }

        /// <summary>
        /// Obtient ou définit la valeur d'insuffisance hepatique
        /// </summary>
        [CaldelixConversion("IsInsufHepatique")]
        public bool IsInsufHepatique { get; set; }

        /// <summary>
        /// Obtient ou définit la valeur d'insuffisance renale
        /// </summary>
        [CaldelixConversion("IsInsufRenale")]
        public bool IsInsufRenale { get; set; }


        /// <summary>
        /// Obtient ou définit le poids en grammes
        /// </summary>
        [CaldelixConversion("iPoidsGr")]
        public short PoidsGramme { get; set; }
    }
}
