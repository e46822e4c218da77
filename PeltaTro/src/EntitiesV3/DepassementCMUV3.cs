using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    /// Depassement lie à l'acte supplement CMU
    /// </summary>
    public class DepassementCMUV3
    {
        /// <summary>
        /// Signature cmu info (si = 24)
        /// </summary>
        /// <value>Longueur maximale : 2</value>
        [MaxLength(2)]
        [CaldelixConversion("signCMUInfo")]
        public string SignatureCMUInfo { get; set; }
        
        /// <summary>
        /// Montant de l'acte pour un adulte converti en F ??? (si = 24)
        /// </summary>
        [CaldelixConversion("mntACMU", CaldelixTypeV3 = "JMONT")]
        public decimal MontantAdulteCMU { get; set; }

        /// <summary>
        /// Montant de l'acte pour un enfant converti en F ??? (si = 24)
        /// </summary>
        [CaldelixConversion("mntECMU", CaldelixTypeV3 = "JMONT")]
        public decimal MontantEnfantCMU { get; set; }

        /// <summary>
        /// Nature de l'acte (si = 24)
        /// </summary>
        [CaldelixConversion("natureAct")]
        public char NatureActe { get; set; }
        
        /// <summary>
        /// Signature pour MNT2002 (si = 25)
        /// </summary>
        [CaldelixConversion("signMNT2002")]
        public int SignatureMNT2002 { get; set; }

        /// <summary>
        /// Montant de l'acte pour un adulte converti en F (si = 25)
        /// </summary>
        [CaldelixConversion("mntA", CaldelixTypeV3 = "JMONT")]
        public decimal MontantAdulteCMU2002 { get; set; }

        /// <summary>
        /// Montant de l'acte pour un enfant converti en F (si = 25)
        /// </summary>
        [CaldelixConversion("mntE", CaldelixTypeV3 = "JMONT")]
        public decimal MontantEnfantCMU2002 { get; set; }

        /// <summary>
        /// Montant de l'acte pour un adulte en Euro (si = 25)
        /// </summary>
        [CaldelixConversion("mntACMU_E", CaldelixTypeV3 = "JMONT")]
        public decimal MontantAdulteCMUEuro { get; set; }

        /// <summary>
        /// Montant de l'acte pour un enfant en Euro (si = 25)
        /// </summary>
        [CaldelixConversion("mntECMU_E", CaldelixTypeV3 = "JMONT")]
        public decimal MontantEnfantrCMUEuro { get; set; }

        /// <summary>
        /// Signature pour MNT2003 (si = 26)
        /// </summary>
        [CaldelixConversion("signMNT2003")]
        public int SignatureMNT2003 { get; set; }

        /// <summary>
        /// Le libelle de l'acte hors CMU (si = 26)
        /// </summary>
        /// <value>Longueur maximale : 12</value>
        [MaxLength(12)]
        [CaldelixConversion("LibelSoin")]
        public string LibelleSoinHorsCMU { get; set; }

        /// <summary>
        /// Le libelle de l'acte pour CMU (si = 26)
        /// </summary>
        /// <value>Longueur maximale : 12</value>
        [MaxLength(12)]
        [CaldelixConversion("LibelSoinCMU")]
        public string LibeleSoinCMU { get; set; }

        /// <summary>
        /// Signature pour CCAM (si = 27)
        /// </summary>
        [CaldelixConversion("signCCAM")]
        public int SignatureCCAM { get; set; }

        /// <summary>
        /// Le code CCAM (si = 27)
        /// </summary>     
        /// <value>Longueur maximale : 16</value>
        [MaxLength(16)]
        [CaldelixConversion("CodeCCAM")]
        public string CodeCCAM { get; set; }

        /// <summary>
        /// Code modificateur
        /// </summary>
        /// <value>Longueur maximale : 16</value>
        [MaxLength(16)]
        [CaldelixConversion("CodeModif")]
        public string CodeModification { get; set; }

        /// <summary>
        /// Date d'effet de la CCAM (si = 27)
        /// </summary>
        [CaldelixConversion("DateEffet", CaldelixTypeV3 = "JDAL")]
        public DateTime DateEffet { get; set; }

        /// <summary>
        /// Le montant de l'acte (si = 27)
        /// </summary>
        [CaldelixConversion("MntActe", CaldelixTypeV3 = "JMONT")]
        public decimal MontantActeCCAM { get; set; }

        /// <summary>
        /// Signature pour une prothèse convert (si = 28)
        /// </summary>
        [CaldelixConversion("signPROP_THERAP")]
        public int SignaturePROP_THERAP { get; set; }

        /// <summary>
        /// Le Code de l'element (si = 28)
        /// </summary>
        /// <value>Longueur maximale : 7</value>
        [MaxLength(7)]
        [CaldelixConversion("codeTypeElement")]
        public string CodeTypeElement { get; set; }

        /// <summary>
        /// Le Type d'element (si = 28)
        /// </summary>
        /// <value>Longueur maximale : 1</value>
        [MaxLength(1)]
        [CaldelixConversion("TypeElement2Devis")]
        public string TypeElement2Devis { get; set; }

        /// <summary>
        /// Liste numero materiau (si = 28)
        /// </summary>
        /// <value>Longueur maximale : 32</value>
        [MaxLength(32)]
        [CaldelixConversion("numMateriau")]
        public List<byte> ListeNumeroMateriau { get; set; }

        /// <summary>
        /// Numero materiau 2 is on devis
        /// </summary>
        /// <value>Longueur maximale : 1</value>
        [MaxLength(1)]
        [CaldelixConversion("numMateriau2Devis")]
        public string IsNumeroMateriauSurDevis { get; set; }

        /// <summary>
        /// Tableau clef depassement adulte CMU
        /// </summary>
        /// <value>Longueur maximale : 5</value>
        [MaxLength(5)] 
        [CaldelixConversion("depasACMU")]
        public string CauseDepassementAdulteCMU { get; set; }

        /// <summary>
        /// Tableau clef depassement enfant CMU
        /// </summary>
        /// <value>Longueur maximale : 5</value>
        [MaxLength(5)] 
        [CaldelixConversion("depasECMU")]
        public string CauseDepassementEnfantCMU { get; set; }
    }
}
