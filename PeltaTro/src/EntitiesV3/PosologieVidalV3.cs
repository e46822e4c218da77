/*
 * Describes one dosage instruction as flat auto-properties with no logic: a verb, a dose with its
 * units, a frequency, a duration, time-of-day flags with matching doses, a route, a meal timing, a
 * renewal and a complement. Several values come as an index paired with a text field (verb, meal,
 * route, renewal). Several also have a separate free-text "Autre" field stored beside the coded
 * numbers. Every value defaults to 0, false, '\0' or null until set.
 */
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    /// One dosage line; each property maps to the stored field in its CaldelixConversion attribute, with
    /// MaxLength for text widths.
    /// </summary>
    public class PosologieVidalV3
    {
        /// <summary>
        /// IndiceVerbe and Verbe are read from separate stored fields, so setting one does not
        /// update the other.
        /// </summary>
        [CaldelixConversion("indiceVerbe")]
        public int IndiceVerbe
        {
            get; set;
        }

        [CaldelixConversion("verbe")]
        [MaxLength(10)]
        public string Verbe
        {
            get; set;
        }

        [CaldelixConversion("bLettre")]
        public bool IsLettre
        {
            get; set;
        }

        /// <summary>
        /// Dose is a double: a value such as 0.5 is held exactly, while one such as 0.1 carries
        /// binary rounding.
        /// </summary>
        [CaldelixConversion("dose")]
        public double Dose
        {
            get; set;
        }

        /// <summary>
        /// A single character rather than a string, which is '\0' when unset.
        /// </summary>
        [CaldelixConversion("unitePrise")]
        public char UnitePrise
        {
            get; set;
        }

        /// <summary>
        /// PosologyUnitId and DoseUnit are separate integer codes, and this class does not check
        /// them against UnitePrise.
        /// </summary>
        [CaldelixConversion("posologyUnitId")]
        public int PosologyUnitId
        {
            get; set;
        }

        [CaldelixConversion("doseUnit")]
        public int DoseUnit
        {
            get; set;
        }

        [CaldelixConversion("bFrequence")]
        public bool IsFrequence
        {
            get; set;
        }
        [CaldelixConversion("posologyfrequencyType")]
        public int PosologyFrequencyType
        {
            get; set;
        }

        [CaldelixConversion("doseFrequence")]
        public double DoseFrequence
        {
            get; set;
        }

        [CaldelixConversion("doseNheures")]
        public double DoseNheures
        {
            get; set;
        }

        [CaldelixConversion("autreFrequence")]
        [MaxLength(20)]
        public string AutreFrequence
        {
            get; set;
        }

        /// <summary>
        /// Duration and DurationType are two independent integers, and AutreDuration adds up to 20
        /// characters of text beside them.
        /// </summary>
        [CaldelixConversion("duration")]
        public int Duration
        {
            get; set;
        }

        [CaldelixConversion("durationType")]
        public int DurationType
        {
            get; set;
        }

        [CaldelixConversion("autreDuration")]
        [MaxLength(20)]
        public string AutreDuration
        {
            get; set;
        }

        [CaldelixConversion("doseSaisie")]
        public double DoseSaisie
        {
            get; set;
        }

        [CaldelixConversion("indiceUniteSaisie")]
        public int IndiceUniteSaisie
        {
            get; set;
        }

        [CaldelixConversion("autreUnite")]
        [MaxLength(20)]
        public string AutreUnite
        {
            get; set;
        }

        /// <summary>
        /// Eight time-of-day flags run from here to Is18H, each with a same-named dose property
        /// further down (DoseMatin to Dose18H). Flags and doses are stored separately, so a dose
        /// can be non-zero while its flag is false.
        /// </summary>
        [CaldelixConversion("bMatin")]
        public bool IsMatin
        {
            get; set;
        }

        [CaldelixConversion("bMidi")]
        public bool IsMidi
        {
            get; set;
        }

        [CaldelixConversion("bSoir")]
        public bool IsSoir
        {
            get; set;
        }

        [CaldelixConversion("bCoucher")]
        public bool IsCoucher
        {
            get; set;
        }

        [CaldelixConversion("b10H")]
        public bool Is10H
        {
            get; set;
        }

        [CaldelixConversion("b14H")]
        public bool Is14H
        {
            get; set;
        }

        [CaldelixConversion("b16H")]
        public bool Is16H
        {
            get; set;
        }

        [CaldelixConversion("b18H")]
        public bool Is18H
        {
            get; set;
        }
        /// <summary>
        /// IsRepartition is one more flag beside the time-of-day flags, and nothing here computes
        /// it from them.
        /// </summary>
        [CaldelixConversion("bRepartition")]
        public bool IsRepartition
        {
            get;set;
        }


        [CaldelixConversion("doseMatin")]
        public double DoseMatin
        {
            get; set;
        }

        [CaldelixConversion("doseMidi")]
        public double DoseMidi
        {
            get; set;
        }

        [CaldelixConversion("doseSoir")]
        public double DoseSoir
        {
            get; set;
        }

        [CaldelixConversion("doseCoucher")]
        public double DoseCoucher
        {
            get; set;
        }

        [CaldelixConversion("dose10H")]
        public double Dose10H
        {
            get; set;
        }

        [CaldelixConversion("dose14H")]
        public double Dose14H
        {
            get; set;
        }

        [CaldelixConversion("dose16H")]
        public double Dose16H
        {
            get; set;
        }

        [CaldelixConversion("dose18H")]
        public double Dose18H
        {
            get; set;
        }

        /// <summary>
        /// IdVoieAdministration and IndiceVoieAdministration are distinct integers from different
        /// stored fields, with VoieAdministration holding up to 20 characters of text.
        /// </summary>
        [CaldelixConversion("idVoie")]
        public int IdVoieAdministration
        {
            get; set;
        }

        [CaldelixConversion("indiceVoieSaisie")]
        public int IndiceVoieAdministration
        {
            get; set;
        }

        [CaldelixConversion("indiceRepas")]
        public int IndiceRepas
        {
            get; set;
        }

        [CaldelixConversion("repas")]
        [MaxLength(10)]
        public string Repas
        {
            get; set;
        }

        [CaldelixConversion("voie")]
        [MaxLength(20)]
        public string VoieAdministration
        {
            get; set;
        }
        
        [CaldelixConversion("indiceRenouv")]
        public int IndiceRenouvellement
        {
            get; set;
        }

        [CaldelixConversion("renouv")]
        [MaxLength(20)]
        public string Renouvellement
        {
            get; set;
        }

        /// <summary>
        /// NombreTousLes goes with IndiceTousLes and AutreTousLes, and NombrePendant with
        /// IndicePendant. Each pairs a number with an index, and the first pair also has up to 20
        /// characters of text.
        /// </summary>
        [CaldelixConversion("nbTousLes")]
        public int NombreTousLes
        {
            get; set;
        }

        [CaldelixConversion("indiceTousLes")]
        public int IndiceTousLes
        {
            get; set;
        }

        [CaldelixConversion("autreTousLes")]
        [MaxLength(20)]
        public string AutreTousLes
        {
            get; set;
        }

        [CaldelixConversion("nbPendant")]
        public int NombrePendant
        {
            get; set;
        }


        [CaldelixConversion("indicePendant")]
        public int IndicePendant
        {
            get; set;
        }

        /// <summary>
        /// Limited to 12 characters, narrower than the 20 allowed for the other "Autre" text
        /// fields.
        /// </summary>
        [CaldelixConversion("autreDurationRenouv")]
        [MaxLength(12)]
        public string AutreDurationRenouvellement
        {
            get; set;
        }

        /// <summary>
        /// A second double dose stored in its own field, independent of DoseSaisie.
        /// </summary>
        [CaldelixConversion("autredoseSaisie")]
        public double AutredoseSaisie
        {
            get; set;
        }

        /// <summary>
        /// The widest text field of the line, at up to 80 characters.
        /// </summary>
        [CaldelixConversion("complement")]
        [MaxLength(80)]
        public string Complement
        {
            get; set;
        }
    }
}
