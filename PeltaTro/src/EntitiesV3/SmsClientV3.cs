/*
 * Entity for one reminder record, with a CaldelixConversion name on each property and value
 * equality over the record. Equals compares all fifteen fields; strings are compared ordinally and
 * a null string equals a null string. The == and != operators route to Equals. GetHashCode mixes
 * three of the compared fields, so records that are equal always hash alike.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    /// SMS reminder of one appointment (SMSCLIEN.dat record), field by field. Two instances are
    /// equal when every field is equal, which is how the DAL finds the record to update or delete.
    /// </summary>
    public class SmsClientV3 : IEquatable<SmsClientV3>
    {
        [CaldelixConversion("Fiche")]
        public uint Fiche { get; set; }

        [CaldelixConversion("cabinet")]
        public ushort cabinet { get; set; }

        /// <summary>
        /// Short date (days since 1980-01-01) of the appointment.
        /// </summary>
        [CaldelixConversion("JourRDV")]
        public ushort JourRDV { get; set; }

        [CaldelixConversion("HeureRDV")]
        public ushort HeureRDV { get; set; }

        [CaldelixConversion("FauteuilRDV")]
        public byte FauteuilRDV { get; set; }

        [CaldelixConversion("EtatSMS")]
        public byte EtatSMS { get; set; }

        [CaldelixConversion("DureeRDV")]
        public ushort DureeRDV { get; set; }

        [CaldelixConversion("EtatRDV")]
        public byte EtatRDV { get; set; }

        /// <summary>
        /// MaxLength(20) only declares a limit; nothing in this class trims or checks the length.
        /// </summary>
        [MaxLength(20)]
        [CaldelixConversion("DateEnvoi")]
        public string DateEnvoi { get; set; }

        [MaxLength(20)]
        [CaldelixConversion("HeureEnvoi")]
        public string HeureEnvoi { get; set; }

        [MaxLength(20)]
        [CaldelixConversion("NumTel")]
        public string NumTel { get; set; }

        [CaldelixConversion("JourPriseRDV")]
        public ushort JourPriseRDV { get; set; }

        [MaxLength(20)]
        [CaldelixConversion("NomSansFiche")]
        public string NomSansFiche { get; set; }

        [MaxLength(20)]
        [CaldelixConversion("PrenomSansFiche")]
        public string PrenomSansFiche { get; set; }

        [CaldelixConversion("DelaiSansFiche")]
        public ushort DelaiSansFiche { get; set; }

        /// <summary>
        /// A null other gives false. Two distinct instances whose fields all match are equal.
        /// </summary>
        public bool Equals(SmsClientV3 other)
        {
            return other != null && Fiche == other.Fiche && cabinet == other.cabinet && JourRDV == other.JourRDV
                && HeureRDV == other.HeureRDV && FauteuilRDV == other.FauteuilRDV && EtatSMS == other.EtatSMS
                && DureeRDV == other.DureeRDV && EtatRDV == other.EtatRDV && DateEnvoi == other.DateEnvoi
                && HeureEnvoi == other.HeureEnvoi && NumTel == other.NumTel && JourPriseRDV == other.JourPriseRDV
                && NomSansFiche == other.NomSansFiche && PrenomSansFiche == other.PrenomSansFiche
                && DelaiSansFiche == other.DelaiSansFiche;
        }

        public override bool Equals(object obj) => Equals(obj as SmsClientV3);

        /// <summary>
        /// Example: Fiche 5, JourRDV 2 and HeureRDV 3 give 5 ^ (2 &lt;&lt; 16) ^ 3 = 5 ^ 131072 ^ 3
        /// = 131078. Every property is settable, so a record must not change these fields while it
        /// is a key in a hashed collection.
        /// </summary>
        public override int GetHashCode() => (int)Fiche ^ (JourRDV << 16) ^ HeureRDV;

        /// <summary>
        /// ReferenceEquals handles two nulls and the same instance. A null on the left alone gives
        /// false here, and a null on the right alone makes Equals return false.
        /// </summary>
        public static bool operator ==(SmsClientV3 a, SmsClientV3 b) => ReferenceEquals(a, b) || (a is object && a.Equals(b));

        public static bool operator !=(SmsClientV3 a, SmsClientV3 b) => !(a == b);
    }
}
