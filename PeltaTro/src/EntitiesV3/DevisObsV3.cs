using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    /// Free-text observation attached to a quote line, keyed like Devis1V3.
    /// </summary>
    public class DevisObsV3
    {
        [CaldelixConversion("cabinet")]
        public short NumeroCabinet { get; set; }
        [CaldelixConversion("numPatient")]
        public uint NumeroClient { get; set; }
        [CaldelixConversion("numDev")]
        public short NumeroDevis { get; set; }
        [CaldelixConversion("numProp")]
        public short NumeroProposition { get; set; }
        [CaldelixConversion("date", CaldelixTypeV3 = "JDATL")]
        public DateTime DateDevis { get; set; }
        [CaldelixConversion("numLigne")]
        public short NumeroLigne { get; set; }
        /// <summary>
        /// The text size is stored separately from Texte. Nothing here keeps it equal to Texte's
        /// length.
        /// </summary>
        [CaldelixConversion("txtsize")]
        public short TexteSize { get; set; }
        /// <summary>
        /// Texte is capped at 30000 characters.
        /// </summary>
        [CaldelixConversion("Texte")]
        [MaxLength(30000)]
        public string Texte { get; set; }
    }
}
