using System;

/// <summary>
/// Ces classes sont les classes utilises par le repository des Devis. Ce ne sont pas les model a utiliser en general, 
/// pour cela voir la classe Devis.
/// </summary>
namespace CaldelixNetModel.EntitiesV3
{
    public class Devis1V3
    {
        [CaldelixConversion("cabinet")]
        public short NumeroCabinet { get; set; }

        [CaldelixConversion("numPatient")]
        public uint NumeroClient { get; set; }

        /// <summary>
        /// numdev
        /// </summary>
        [CaldelixConversion("numDev")]
        public short NumeroDevis { get; set; }

        /// <summary>
        /// numProp
        /// </summary>
        [CaldelixConversion("numProp")]
        public short NumeroProposition { get; set; }

        /// <summary>
        /// date
        /// </summary>
        [CaldelixConversion("date", null, null, null, CaldelixTypeV3 = "JDATL")]
        public DateTime DateDevis { get; set; }

        /// <summary>
        /// numligne
        /// </summary>
        [CaldelixConversion("numLigne")]
        public short NumeroLigne { get; set; }

        [CaldelixConversion("soin")]
        public Soin1V3 Soin { get; set; }

        /// <summary>
        /// rembSS
        /// </summary>
        [CaldelixConversion("rembSS")]
        public decimal RemboursementSecu { get; set; }

        /// <summary>
        /// rembMut
        /// </summary>
        [CaldelixConversion("rembMut")]
        public decimal RemboursementMutuelle { get; set; }
    }
}
