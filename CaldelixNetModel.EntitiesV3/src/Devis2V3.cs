using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

/// <summary>
/// Ces classes sont les classes utilises par le repository des Devis. Ce ne sont pas les model a utiliser en general, 
/// pour cela voir la classe Devis.
/// </summary>
namespace CaldelixNetModel.EntitiesV3
{
    /// <summary>
    /// Second part of a quote line; the key fields repeat those of Devis1V3 and must stay equal to
    /// them for the parts to match up.
    /// </summary>
    public class Devis2V3
    {
        [CaldelixConversion("cabinet")]
        public short NumeroCabinet { get; set; }

        [CaldelixConversion("numPatient")]
        public uint NumeroClient { get; set; }

        [CaldelixConversion("numDev")]
        public short NumeroDevis { get; set; }

        [CaldelixConversion("numProp")]
        public short NumeroProposition { get; set; }

        /// <summary>
        /// The legacy date is read with the JDATL format; the three nulls keep the extra field
        /// slots empty so only "date" is mapped.
        /// </summary>
        [CaldelixConversion("date", null, null, null, CaldelixTypeV3 = "JDATL")]
        public DateTime DateDevis { get; set; }

        [CaldelixConversion("numLigne")]
        public short NumeroLigne { get; set; }

        /// <summary>
        /// Numéro A5... Il a la meme valeur que NumeroDevis, en moins propre(en int mais avec + de valeur)
        /// </summary>
        [CaldelixConversion("NumeroDevis")]
        public int NumeroDevisUnique { get; set; }

        /// <summary>
        /// Carries no CaldelixConversion attribute, so no legacy field name is attached to it.
        /// </summary>
        public decimal MontantRemise { get; set; }

        /// <summary>
        /// rembSS_force
        /// </summary>
        [CaldelixConversion("rembSS_force")]
        public decimal RemboursementSecuForce { get; set; }

        /// <summary>
        /// rembMut_force
        /// </summary>
        [CaldelixConversion("rembMut_force")]
        public decimal RemboursementMutuelleForce { get; set; }

        [CaldelixConversion("NumSeance")]
        public short NumeroSeance { get; set; }

        [CaldelixConversion("prixVente")]
        public decimal PrixVente { get; set; }

        [CaldelixConversion("mntPrestSoins")]
        public decimal MontantPrestation { get; set; }

        [CaldelixConversion("mntCharge")]
        public decimal MontantCharges { get; set; }

        [CaldelixConversion("prixAchat")]
        public decimal PrixAchat { get; set; }

        [CaldelixConversion("isDMSM")]
        public bool IsDMSM { get; set; }

        [CaldelixConversion("isNPC")]
        public bool IsNPC { get; set; }
        
        /// <summary>
        /// Raw reserved bytes, capped at 132 to fit the legacy record.
        /// </summary>
        [CaldelixConversion("ReserveDevis")]
        [MaxLength(132)]
        public List<byte> ReserveDevis { get; set; }

        /// <summary>
        /// The nested care part is mapped from the single legacy field "soin2".
        /// </summary>
        [CaldelixConversion("soin2")]
        public Soin2V3 Soin { get; set; }


    }
}
