/*
 * Holds one returned invoice line, keyed by the header's file, cabinet and invoice index names
 * plus IndexLigne, with its content in a fixed character buffer.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    public class LigneFactureRspV3
    {
        [CaldelixConversion("NumeroFichier")]
        public UInt32 NumeroFichier { get; set; }

        [CaldelixConversion("Cabinet")]
        public Int16 Cabinet { get; set; }

        [CaldelixConversion("IndexFacture")]
        public Int16 IndexFacture { get; set; }

        [CaldelixConversion("IndexLigne")]
        public Int16 IndexLigne { get; set; }

        [CaldelixConversion("TypeLigneFacture")]
        public Int16 TypeLigneFacture { get; set; }

        [CaldelixConversion("DatasLigne")]
        [MaxLength(400)]
        public Char[] DatasLigne { get; set; }

        public LigneFactureRspV3()
        {
            // The buffer is sized to the MaxLength of 400, so it is non-null from construction and
            // holds '\0' characters until it is filled.
            DatasLigne = new Char[400];
        }

    }
}
