using System;
using System.ComponentModel.DataAnnotations;

/// <summary>
/// Ces classes sont les classes utilises par le repository des Devis. Ce ne sont pas les model a utiliser en general, 
/// pour cela voir la classe Devis.
/// </summary>
namespace CaldelixNetModel.EntitiesV3
{
    /// <summary>
    /// Les Devis sont découpés en lignes, ces lignes sont éclaté en 3 parties. 
    /// Cette partie est a été crée pour le stockage des observations dans les devis
    /// </summary>
    public class DevisObsV3
    {
        /// <summary>
        /// Observation part of a quote line, keyed by the same fields as Devis1V3 and Devis2V3.
        /// </summary>
        [CaldelixConversion("cabinet")]
        public short NumeroCabinet { get; set; }

        [CaldelixConversion("numPatient")]
        public uint NumeroClient { get; set; }

        [CaldelixConversion("numDev")]
        public short NumeroDevis { get; set; }

        [CaldelixConversion("numProp")]
        public short NumeroProposition { get; set; }

        /// <summary>
        /// Same JDATL date mapping as the other line parts, so the key dates compare equal.
        /// </summary>
        [CaldelixConversion("date", null, null, null, CaldelixTypeV3 = "JDATL")]
        public DateTime DateDevis { get; set; }

        [CaldelixConversion("numLigne")]
        public short NumeroLigne { get; set; }

        /// <summary>
        /// Size of the text as stored in the legacy record; kept as its own field, not derived from
        /// Texte.
        /// </summary>
        [CaldelixConversion("txtsize")]
        public short TexteSize { get; set; }


        /// <summary>
        /// Longueur maximum en V3 = 30000
        /// </summary>
        [CaldelixConversion("Texte"),MaxLength(30000)]
        public string Texte { get; set; }
    }
}
