/*
 * Describes one practitioner situation, the element type of PratW2V3.ListeSituation, mapped field
 * by field to the record names in its CaldelixConversion attributes. Almost every value is a short
 * fixed-width code string whose width is set by MaxLength, and several are a single character.
 * Identifiers and their one-character keys are separate properties, so setting one never updates
 * the other.
 */
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    public class SituationPSV3
    {
        /// <summary>
        /// A one-character string, so the situation number holds a single digit or letter.
        /// </summary>
        [MaxLength(1)]
        [CaldelixConversion("NumLogSituation")]
        public string NumeroSituation { get; set; }

        [MaxLength(2)]
        [CaldelixConversion("ModeExerc")]
        public string ModeExercice { get; set; }

        [MaxLength(3)]
        [CaldelixConversion("StatutExerc")]
        public string StatutExercice { get; set; }

        [MaxLength(2)]
        [CaldelixConversion("SecteurActivite")]
        public string SecteurActivite { get; set; }

        [MaxLength(1)]
        [CaldelixConversion("IdentStruct")]
        public string IdentStructure { get; set; }

        /// <summary>
        /// The 14-character identifier and the one-character key in CleIdentStructure are stored
        /// separately; nothing here derives or checks the key.
        /// </summary>
        [MaxLength(14)]
        [CaldelixConversion("NoIdentStruc")]
        public string NumeroIdentStructure { get; set; }

        [MaxLength(1)]
        [CaldelixConversion("CleStruct")]
        public string CleIdentStructure { get; set; }

        [MaxLength(40)]
        [CaldelixConversion("NomStruct")]
        public string NomStructure { get; set; }

        [MaxLength(8)]
        [CaldelixConversion("NoIdentPS")]
        public string NumeroIdentPS { get; set; }

        [MaxLength(1)]
        [CaldelixConversion("ClePS")]
        public string CleidentPS { get; set; }

        /// <summary>
        /// The replacement identifier allows 30 characters, while NumeroIdentPS allows only 8.
        /// </summary>
        [MaxLength(30)]
        [CaldelixConversion("NoIdentRemplace")]
        public string NumeroIdentRemplacant { get; set; }

        [MaxLength(1)]
        [CaldelixConversion("CleRemplace")]
        public string CleIdentRemplacant { get; set; }

        [MaxLength(1)]
        [CaldelixConversion("CodeConv")]
        public string CodeConvention { get; set; }

        [MaxLength(2)]
        [CaldelixConversion("CodeSpecial")]
        public string CodeSpecialite { get; set; }

        [MaxLength(2)]
        [CaldelixConversion("CodeZone")]
        public string CodeZoneTarifaire { get; set; }

        [MaxLength(2)]
        [CaldelixConversion("ZoneIK")]
        public string ZoneIK { get; set; }

        [MaxLength(1)]
        [CaldelixConversion("Agree1")]
        public string NumeroAgrement1 { get; set; }

        [MaxLength(1)]
        [CaldelixConversion("Agree2")]
        public string NumeroAgrement2 { get; set; }

        [MaxLength(1)]
        [CaldelixConversion("Agree3")]
        public string NumeroAgrement3 { get; set; }

        /// <summary>
        /// The two signing options are the only booleans in the situation; every other value is
        /// text or a number.
        /// </summary>
        [CaldelixConversion("SigneFSE")]
        public bool IsSigneFSE { get; set; }

        [CaldelixConversion("SigneLot")]
        public bool IsSigneLot { get; set; }

        [MaxLength(2)]
        [CaldelixConversion("TypeEmetFic")]
        public string TypeEmetteurFichier { get; set; }

        [MaxLength(35)]
        [CaldelixConversion("NumEmetFic")]
        public string NumEmetFic { get; set; }

        //0 : Chirurgien dentiste
        //1 : Médecin
        //2 : Spécialiste de médecine bucco dentaire
        [CaldelixConversion("TypeFamPS")]
        public short TypeFamillePS { get; set; }

        [MaxLength(17)]
        [CaldelixConversion("agRadio")]
        public string agRadio { get; set; }

        [MaxLength(17)]
        [CaldelixConversion("agPano")]
        public string agPano { get; set; }

        [MaxLength(17)]
        [CaldelixConversion("agTeleRadio")]
        public string agTeleRadio { get; set; }

        /// <summary>
        /// A ushort of flag bits; no individual bit is named in this class.
        /// </summary>
        [CaldelixConversion("BitFlagInformationDivers")]
        public ushort BitFlagInformationDivers { get; set; }
    }
}
