/*
 * Describes one practitioner situation as fixed-width string codes, two booleans, a family type
 * and a bit field, each tagged with its CaldelixConversion name. PratW2V3 keeps these in
 * ListeSituation, with MaxLength 8, next to a current index and a count. Nothing here checks
 * widths or content, so values stay exactly as assigned.
 */
using System.ComponentModel.DataAnnotations;

namespace CaldelixNetModel.EntitiesV3
{
    public class SituationPSV3
    {

        /// <summary>
        /// NumeroSituation is a one-character string rather than a number, so "1" is stored as text
        /// and needs parsing before any arithmetic.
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
        /// Identifiers come with separate one-character keys: NumeroIdentStructure (14) with
        /// CleIdentStructure, NumeroIdentPS (8) with CleidentPS, and NumeroIdentRemplacant (30)
        /// with CleIdentRemplacant. Nothing here computes a key or checks it against its number.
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

        /// <summary>
        /// Each of the three agreement numbers is limited to one character.
        /// </summary>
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
        /// IsSigneFSE and IsSigneLot are plain bools that default to false.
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

        [CaldelixConversion("TypeFamPS")]
        public short TypeFamillePS { get; set; }

        /// <summary>
        /// agRadio, agPano and agTeleRadio all have a width of 17.
        /// </summary>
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
        /// BitFlagInformationDivers is a ushort, so it holds up to 16 flag bits, and no bit is
        /// defined here.
        /// </summary>
        [CaldelixConversion("BitFlagInformationDivers")]
        public ushort BitFlagInformationDivers { get; set; }
    }
}
