#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

#endregion

namespace CaldelixNetModel.EntitiesV3 {
    /// <summary>
    ///   V3 (PYXIS4) : Soin ¤ des données d'acte
    /// </summary>
    /// <remarks>
    ///   le nommage des propriétaires tente de rester au plus proche du DISEL
    /// </remarks>
    public class Soin2V3 {
        /// <summary>
        ///   Date du Soin (cle 0)
        /// </summary>
        [CaldelixConversion ("Date", CaldelixTypeV3 = "JDATL")]
        public DateTime DateSoin { get; set; }

        /// <summary>
        ///   Numéro du Soins sur le patient (AlphaKey 0)
        /// </summary>
        [CaldelixConversion ("numSoin")]
        public uint NumeroSoin { get; set; }

        /// <summary>
        ///   Est une Commande laboratoire (PYXIS)
        /// </summary>
        [CaldelixConversion ("Cmd")]
        public bool IsCommandeLabo { get; set; }

        /// <summary>
        ///   Couple orthoprothese (PYXIS)
        /// </summary>
        [CaldelixConversion ("CmdProt")]
        public int IdCommandeProthese { get; set; }

        /// <summary>
        ///   Heure du Soin
        /// </summary>
        [CaldelixConversion ("Heure")]
        public short Heure { get; set; }

        /// <summary>
        ///   Numero de la séance si soin dentaire
        /// </summary>
        [CaldelixConversion ("Seance")]
        public short Seance { get; set; }

        /// <summary>
        ///   Date de la séance (Date debut) <=> Sej_datedbut
        /// </summary>
        [CaldelixConversion ("dateDebut", CaldelixTypeV3 = "JDATL")]
        public DateTime DateDebutSoins { get; set; }

        /// <summary>
        ///   pointe vers le premier soins de cette série
        /// </summary>
        [CaldelixConversion ("numSoinAttach")]
        public uint NumeroSoinAttach { get; set; }

        /// <summary>
        ///   pointe vers le Date du premier soins de cette série
        /// </summary>
        [CaldelixConversion ("DateAttach", CaldelixTypeV3 = "JDATL")]
        public DateTime DateSoinAttach { get; set; }

        /// <summary>
        ///   Est un soin dentaire
        /// </summary>
        [CaldelixConversion ("IsDentaire")]
        public short IsDentaire { get; set; }

        /// <summary>
        ///   Code du lieu où s'applique l'acte
        /// </summary>
        [CaldelixConversion ("CodeLieu")]
        public short CodeLieu { get; set; }

        /// <summary>
        ///   Assurance du soin
        /// </summary>
        [CaldelixConversion ("Assurance")]
        public AssuranceV3 Assurance { get; set; }

        /// <summary>
        ///   Date du DEP Accordé s'il y a lieu
        /// </summary>
        [CaldelixConversion ("Dep_Date")]
        public DateTime DateDEP { get; set; }

        /// <summary>
        ///   Code AMO du DEP Accordé s'il y a'lieu
        /// </summary>
        [CaldelixConversion ("Dep_Code")]
        [MaxLength (1)]
        public string CodeDEP { get; set; }

        /// <summary>
        ///   SérilalséS3IXSoin.BitW3 (DISEL)
        /// </summary>
        [CaldelixConversion ("BitsActe")]
        public ushort ActeFlags { get; set; }

        /// <summary>
        ///   Zone disponible pour 1 suplement
        /// </summary>
        [CaldelixConversion ("Depass")]
        public char Depassement { get; set; }

        /// <summary>
        ///   Code exonération
        /// </summary>
        [CaldelixConversion ("CodeExo")]
        public char CodeExo { get; set; }

        /// <summary>
        ///   Remboursement spécial (Remise)
        /// </summary>
        [CaldelixConversion ("BitForcage")]
        public byte BitForcage { get; set; }

        /// <summary>
        ///   Tarif de responsabilité appliqué ('0', '1' ou '2')
        /// </summary>
        [CaldelixConversion ("TypeZ")]
        public char CodeTypeZ { get; set; }

        /// <summary>
        ///   Numéro de la Feuille de soins Papier
        /// </summary>
        [CaldelixConversion ("NumFSE")]
        public uint NumFSE { get; set; }

        /// <summary>
        ///   Le TP s'applique sur l'AMO
        /// </summary>
        [CaldelixConversion ("bTP_AMO")]
        public Boolean IsTPAMO { get; set; }

        /// <summary>
        ///   Le TP s'applique sur l'AMC
        /// </summary>
        [CaldelixConversion ("bTP_AMC")]
        public Boolean IsTPAMC { get; set; }

        /// <summary>
        ///   Code d'exception existant sur l"AMO
        /// </summary>
        [CaldelixConversion ("IsEXP")]
        public char IsEXP { get; set; }

        /// <summary>
        ///   Montant remboursement AMC forcé (Engagement AMC)
        /// </summary>
        [CaldelixConversion ("MontantManuelAMC")]
        public Boolean IsMontantManuelAMC { get; set; }

        /// <summary>
        ///   Montant Prise en charge AMC Manuelle (Engagement AMC)
        /// </summary>
        [CaldelixConversion ("MontantAMC", CaldelixTypeV3 = "JMONT")]
        public decimal MontantManuelAMC { get; set; }

        /// <summary>
        ///   Le forfait CMU s'applique
        /// </summary>
        [CaldelixConversion ("IsForfaitCMU")]
        public Boolean IsForfaitCMU { get; set; }

        /// <summary>
        ///   Est le suite d'un examen de prévention ou diagnostique (A310 - A311)
        /// </summary>
        [CaldelixConversion ("SuiteExamPrevention")]
        public Boolean IsSuiteExamPrevention { get; set; }

        /// <summary>
        ///   Champ reservé du 24 aout
        /// </summary>
        [CaldelixConversion ("CoefPrincipal", CaldelixTypeV3 = "JCOEF")]
        public decimal CoefPrincipal { get; set; }

        /// <summary>
        ///   Champ reservé du 24 aout
        /// </summary>
        [CaldelixConversion ("LibelSoinSup")]
        [MaxLength (12)]
        public string LibelleSoinSup { get; set; }

        /// <summary>
        ///   S'applique au REMBOURSEMENT EXCEPTIONNEL (jusqu'à 200 %)
        /// </summary>
        [CaldelixConversion ("CCAM_RembExceptionnel")]
        public Boolean RembExceptCCAM { get; set; }

        /// <summary>
        ///   Soin ayant un numéro AT
        /// </summary>
        [CaldelixConversion ("NumAT")]
        public char NumAT { get; set; }

        /// <summary>
        ///   Soin a une/des sortie de stock(s) de 1 ou plusieurs produits
        /// </summary>
        [CaldelixConversion ("HasSortieStock")]
        public Boolean HasSortieStock { get; set; }

        /// <summary>
        ///   Specificité traçabilité ATU, LPPR et ...
        /// </summary>
        [CaldelixConversion ("StockSpecifTab")]
        [MaxLength (8)]
        public List<int> SpecificitesActeTraca { get; set; }

        /// <summary>
        ///   Code de l'acte CCAM
        /// </summary>
        [CaldelixConversion ("CodeCCAM")]
        [MaxLength (16)]
        public string CodeCCAM { get; set; }

        /// <summary>
        ///   Code Modificateur CODE ACTE CCAM
        /// </summary>
        [CaldelixConversion ("ccamCodeModif")]
        [MaxLength (16)]
        public string CodeModifCCAM { get; set; }

        /// <summary>
        ///   Date Effet Code ACTE CCAM
        /// </summary>
        [CaldelixConversion ("ccamDateEffet", CaldelixTypeV3 = "JDATC")]
        public DateTime DateEffetCCAM { get; set; }

        /// <summary>
        ///   Montant de l'acte (Tarif CCAM)
        /// </summary>
        [CaldelixConversion ("ccamMntActe", CaldelixTypeV3 = "JMONT")]
        public decimal MontantActeCCAM { get; set; }

        /// <summary>
        ///   Code Activité
        /// </summary>
        [CaldelixConversion ("ccamActivite")]
        public char CodeActiviteCCAM { get; set; }

        /// <summary>
        ///   Code Phase
        /// </summary>
        [CaldelixConversion ("ccamPhase")]
        public char CodePhaseCCAM { get; set; }

        /// <summary>
        ///   Code Extension documentaire
        /// </summary>
        [CaldelixConversion ("ccamExtensionDoc")]
        public char CodeExtensionDocuCCAM { get; set; }

        /// <summary>
        ///   Code Modificateur CODE ACTE AMC
        /// </summary>
        [CaldelixConversion ("CodeModifAMC")]
        [MaxLength (16)]
        public string CodeModificateurAMC { get; set; }

        /// <summary>
        ///   Numéro FINESS FSE PAPIER
        /// </summary>
        [CaldelixConversion ("NumFiness")]
        [MaxLength (30)]
        public string NumFiness { get; set; }

        /// <summary>
        ///   Code du Regroupement CCAM
        /// </summary>
        [CaldelixConversion ("CodeRegroupe")]
        [MaxLength (5)]
        public string CodeRegroupementCCAM { get; set; }

        /// <summary>
        ///   Numéro d'Association d'acte (DISEL)
        /// </summary>
        [CaldelixConversion ("NumAssociation")]
        public short NumeroAssociation { get; set; }

        /// <summary>
        ///   Type de l'acte (DISEL)
        /// </summary>
        [CaldelixConversion ("TypeAssociation")]
        public char TypeAssociation { get; set; }

        /// <summary>
        ///   Code de l'association d'acte (DISEL)
        /// </summary>
        [CaldelixConversion ("CodeAssociation")]
        public char CodeAssociation { get; set; }

        /// <summary>
        ///   Bits schema lacteal (DISEL)
        /// </summary>
        [CaldelixConversion ("dwBitsSchemaLacteal")]
        public uint BitSchemaLacteal { get; set; }

        /// <summary>
        ///   Prix de référence (ex 000600 qui correspond à 23.64 c'est toujours +2 décimales et limité à 99 999.99)
        /// </summary>
        [CaldelixConversion ("Montant_PU", CaldelixTypeV3 = "JMONT")]
        public decimal MontantPU { get; set; }

        /// <summary>
        ///   base remboursement comptabilisé du Client
        /// </summary>
        [CaldelixConversion ("Montant_BaseRemb", CaldelixTypeV3 = "JMONT")]
        public decimal MontantBaseRemboursement { get; set; }

        /// <summary>
        ///   base remboursement hors TM du Client
        /// </summary>
        [CaldelixConversion ("Base_HorsForfait", CaldelixTypeV3 = "JMONT")]
        public decimal MontantBaseHorsForfait { get; set; }

        /// <summary>
        ///   base remboursement hors TM du Client (Incluant la part AMC)
        /// </summary>
        [CaldelixConversion ("Base_Theorique", CaldelixTypeV3 = "JMONT")]
        public decimal MontantBaseTheorique { get; set; }

        /// <summary>
        ///   base remboursement hors TM du Client (Incluant la part AMC)
        /// </summary>
        [CaldelixConversion ("Base_RembAMO", CaldelixTypeV3 = "JMONT")]
        public decimal MontantBaseRembAMO { get; set; }

        /// <summary>
        ///   Forçage du taux de remboursement (representé aussi par le sys selon les actes)
        /// </summary>
        [CaldelixConversion ("ForceTauxActe", CaldelixTypeV3 = "JMONT")]
        public decimal ForceTauxActe { get; set; }

        /// <summary>
        ///   Numéro du DRE
        /// </summary>
        [CaldelixConversion ("NumDRE")]
        public uint NumeroDRE { get; set; }

        /// <summary>
        ///   PILOTAGE DU PARCOURS DE SOINS
        /// </summary>
        [CaldelixConversion ("ContexteParcours")]
        public short ContexteParcours { get; set; }

        /// <summary>
        ///   Indentité Prestataire
        /// </summary>
        [CaldelixConversion ("IPS")]
        public char IPS { get; set; }

        /// <summary>
        ///   Médecin traitant actif
        /// </summary>
        [CaldelixConversion ("TopMT")]
        public char FlagMedecinTraitant { get; set; }

        /// <summary>
        ///   Numéro Code de transposition
        /// </summary>
        [CaldelixConversion ("numCodeTranspo")]
        public ushort NumeroCodeTransposition { get; set; }

        /// <summary>
        ///   Montant exigible si l'argument est dépassé
        /// </summary>
        [CaldelixConversion ("MontantMaxCMU", CaldelixTypeV3 = "JMONT")]
        public decimal MontantMaxCMU { get; set; }

        /// <summary>
        ///   Date de la prescription si différente de celle du soins (JDATL)
        /// </summary>
        [CaldelixConversion ("Presc_Date", CaldelixTypeV3 = "JDATL")]
        public DateTime DatePrescription { get; set; }

        /// <summary>
        ///   Spécialité du prescripteur (si Date de la prescription différente de celle du soins)
        /// </summary>
        [CaldelixConversion ("Presc_specialite")]
        [MaxLength (2)]
        public string SpecialitePrescripteur { get; set; }

        /// <summary>
        ///   N° ADELI du prescripteur
        /// </summary>
        [CaldelixConversion ("Presc_numident")]
        [MaxLength (8)]
        public string NumeroIdentPrescripteur { get; set; } // n°ADELI

        /// <summary>
        ///   Clé du N° ADELI du prescripteur
        /// </summary>
        [CaldelixConversion ("Presc_cleident")]
        [MaxLength (1)]
        public string CleIdentPrescripteur { get; set; }

        /// <summary>
        ///   Forçage d'unité de valeur (Remise --> IctSOINS.BitRemb)
        /// </summary>
        [CaldelixConversion ("bForceNoMater")]
        public Boolean IsForcageFinMaternite { get; set; }

        /// <summary>
        ///   Soin en forcage envoi Teletransmission forcé en AMC
        /// </summary>
        [CaldelixConversion ("ForcageAMC")]
        public Boolean ForcageAMC { get; set; }

        /// <summary>
        ///   N° Adeli du remplacant (PYXIS)
        /// </summary>
        [CaldelixConversion ("NoIdentRemp")]
        [MaxLength (8)]
        public string NumeroIdentRemplacant { get; set; }

        /// <summary>
        ///   Clé du N° Adeli du remplacant (PYXIS)
        /// </summary>
        [CaldelixConversion ("CleRemp")]
        [MaxLength (1)]
        public string CleIdentRemplacant { get; set; }

        /// <summary>
        ///   Cadre à imprimer sur Demande de remboursement (0:aucun, 1:Traitant sauf orthoph, 2:appareillage, 3:transport, 4:Num entente préalable, 5:declarationMP)
        /// </summary>
        [CaldelixConversion ("CadreRembImp")]
        public short PrintCadreRemboursement { get; set; }

        /// <summary>
        ///   Situation du Parcours de Soins
        /// </summary>
        [CaldelixConversion ("SitParcoursSoin")]
        public SituationParcoursDeSoinV3 SituationParcoursSoin { get; set; }
    }
}
