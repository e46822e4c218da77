/*
 * Care observation text kept in a fixed 4096-character buffer, with Longueur counting the valid
 * characters. The Observation property converts between a string and that buffer.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace PeltaTro.EntitiesV3
{
    public class SoinObsV3
    {
        public SoinObsV3()
        {
            // The buffer size matches the MaxLength on ObservationArray.
            ObservationArray = new char[4096];
        }

        [CaldelixConversion("client")]
        public uint NumeroClient { get; set; }

        [CaldelixConversion("dent")]
        public short NumeroDent { get; set; }

        [CaldelixConversion("date", CaldelixTypeV3 = "JDATL")]
        public DateTime DateDuSoin { get; set; }

        [CaldelixConversion("cabin")]
        public ushort NumeroCabinet { get; set; }

        [CaldelixConversion("numSoin")]
        public uint NumeroSoin { get; set; }

        [CaldelixConversion("txtsize")]
        public short Longueur { get; set; }

        [CaldelixConversion("Texte")]
        [MaxLength(4096)]
        public char[] ObservationArray { get; set; }

        public string Observation
        {
            // Only the first Longueur characters count, so text left over from an earlier, longer
            // value stays hidden.
            get { return new string(ObservationArray.Take(Longueur).ToArray()); }
            set
            {
                string strVal = "";
                if (!string.IsNullOrEmpty(value))
                    strVal = value;

                // Null or empty input gives length 0; a 5000-character value is cut to 4096, which
                // still fits in a short.
                Longueur = (short)(strVal.Length < ObservationArray.Length ? strVal.Length : ObservationArray.Length);
                Array.Copy(strVal.ToArray().Take(Longueur).ToArray(), ObservationArray, Longueur);
            }
        }
    }
}
