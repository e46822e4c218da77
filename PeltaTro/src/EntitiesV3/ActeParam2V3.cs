/*
 * Holds the extra pricing, accounting and manufacturing settings of one act code in a cabinet.
 * Each property is paired through CaldelixConversion with a short field name. The monetary fields
 * also pass CaldelixTypeV3 = "JMONT" to that attribute. The class only stores values, and the
 * MaxLength marks are the only rules it declares.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    public class ActeParam2V3
    {
        /// <summary>
        /// NumeroCabinet is a UInt16 here, while ActeFamilleV3 stores the cabinet number as a byte.
        /// </summary>
        [CaldelixConversion("cabinet")]
        public UInt16 NumeroCabinet { get; set; }

        [MaxLength(6)]
        [CaldelixConversion("code")]
        public String CodeActeParam { get; set; }

        /// <summary>
        /// Every field from PrixAchat through LigneComptaAG is a decimal carrying the "JMONT" type
        /// string. Fields further down, such as TauxChargeFabrication, leave CaldelixTypeV3 unset.
        /// </summary>
        [CaldelixConversion("prixAchat", CaldelixTypeV3 = "JMONT")]
        public decimal PrixAchat { get; set; }

        [CaldelixConversion("tauxCharge", CaldelixTypeV3 = "JMONT")]
        public decimal TauxCharge { get; set; }

        [CaldelixConversion("prixVente", CaldelixTypeV3 = "JMONT")]
        public decimal PrixVente { get; set; }

        [CaldelixConversion("mntPrestSoins", CaldelixTypeV3 = "JMONT")]
        public decimal MontantPrestationsSoins { get; set; }

        [CaldelixConversion("mntPrestSoinsCMU", CaldelixTypeV3 = "JMONT")]
        public decimal MontantPrestationsSoinsCMU { get; set; }

        [CaldelixConversion("mntCharge", CaldelixTypeV3 = "JMONT")]
        public decimal MontantCharges { get; set; }

        [CaldelixConversion("mntChargeCMU", CaldelixTypeV3 = "JMONT")]
        public decimal MontantChargesCMU { get; set; }

        [CaldelixConversion("honoraires", CaldelixTypeV3 = "JMONT")]
        public decimal MontantHonoraires { get; set; }

        [CaldelixConversion("honorairesCMU", CaldelixTypeV3 = "JMONT")]
        public decimal MontantHonorairesCMU { get; set; }

        [CaldelixConversion("comptaBR", CaldelixTypeV3 = "JMONT")]
        public decimal LigneComptaBR { get; set; }

        [CaldelixConversion("comptaBA", CaldelixTypeV3 = "JMONT")]
        public decimal LigneComptaBA { get; set; }

        [CaldelixConversion("comptaBK", CaldelixTypeV3 = "JMONT")]
        public decimal LigneComptaBK { get; set; }

        [CaldelixConversion("comptaJY", CaldelixTypeV3 = "JMONT")]
        public decimal LigneComptaJY { get; set; }

        [CaldelixConversion("comptaBV", CaldelixTypeV3 = "JMONT")]
        public decimal LigneComptaBV { get; set; }

        [CaldelixConversion("comptaBS", CaldelixTypeV3 = "JMONT")]
        public decimal LigneComptaBS { get; set; }

        [CaldelixConversion("comptaCH", CaldelixTypeV3 = "JMONT")]
        public decimal LigneComptaCH { get; set; }

        [CaldelixConversion("comptaAG", CaldelixTypeV3 = "JMONT")]
        public decimal LigneComptaAG { get; set; }

        /// <summary>
        /// LieuFabrication, SousTraitance and LieuSousTraitance are single chars, and this class
        /// defines no set of allowed values for them.
        /// </summary>
        [CaldelixConversion("lieuFabrication")]
        public char LieuFabrication { get; set; }

        [MaxLength(80)]
        [CaldelixConversion("paysFabrication")]
        public String PaysFabrication { get; set; }

        [CaldelixConversion("sousTraitance")]
        public char SousTraitance { get; set; }

        [CaldelixConversion("lieuSousTraitance")]
        public char LieuSousTraitance { get; set; }

        [MaxLength(80)]
        [CaldelixConversion("paysSousTraitance")]
        public String PaysSousTraitance { get; set; }

        /// <summary>
        /// MaxLength(5) is on a List, so under DataAnnotations validation it limits the number of
        /// entries rather than a string length. The list is not initialised here, so it stays null
        /// until assigned.
        /// </summary>
        [MaxLength(5)]
        [CaldelixConversion("prixAchatLabo", CaldelixTypeV3 = "JMONT")]
        public List<decimal> ListePrixAchatLabo { get; set; }

        /// <summary>
        /// IndicePrixAchatDefaut is a char rather than an int index, and nothing in this class ties
        /// it to ListePrixAchatLabo.
        /// </summary>
        [CaldelixConversion("prixAchatDefaut")]
        public char IndicePrixAchatDefaut { get; set; }

        [CaldelixConversion("bFabricationDM")]
        public bool IsFabricationDM { get; set; }

        /// <summary>
        /// Unlike TauxCharge, this rate is a decimal with no CaldelixTypeV3 given to its attribute.
        /// </summary>
        [CaldelixConversion("tauxChargeFabrication")]
        public decimal TauxChargeFabrication { get; set; }

        [CaldelixConversion("isDMSM")]
        public bool isDMSM { get; set; }

        [CaldelixConversion("colorSecondary")]
        public int ColorSecondary { get; set; }
    }
}
