/*
 * Describes one configurable act as a property bag. Each scalar property is paired through
 * CaldelixConversion with a short field name. Coefficients pass "JCOEF" as their CaldelixTypeV3
 * and amounts pass "JMONT". The Actes list holds ActeParamV3 items, has no conversion attribute
 * and has no MaxLength.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    public class ActeParamMultipleV3
    {
        /// <summary>
        /// Code acte ParamDyn
        /// </summary>
        [MaxLength(6)]
        [CaldelixConversion("code")]
        public string CodeActeParam { get; set; }

        /// <summary>
        /// CodeFamille is a string of up to two characters, while ActeFamilleV3 numbers families
        /// with a byte. No conversion between the two appears here.
        /// </summary>
        [MaxLength(2)]
        [CaldelixConversion("Fam")]
        public String CodeFamille { get; set; }

        [CaldelixConversion("cabinet")]
        public ushort NumeroCabinet { get; set; }

        [MaxLength(20)]
        [CaldelixConversion("libel")]
        public string NomActeParam { get; set; }

        [MaxLength(5)]
        [CaldelixConversion("cdSS")]
        public string CodeSecu { get; set; }

        /// <summary>
        /// The adult and child coefficients use the "JCOEF" type string, not the "JMONT" used for
        /// the amounts below.
        /// </summary>
        [CaldelixConversion("coefA", CaldelixTypeV3 = "JCOEF")]
        public decimal CoeffAdulte { get; set; }

        [CaldelixConversion("coefE", CaldelixTypeV3 = "JCOEF")]
        public decimal CoeffEnfant { get; set; }

        [CaldelixConversion("fSS")]
        public Boolean IsPrintFeuilleSoin { get; set; }

        [CaldelixConversion("fProt")]
        public Boolean IsPrintFeuilleProthese { get; set; }

        [CaldelixConversion("fStom")]
        public Boolean IsPrintFeuilleStomato { get; set; }

        [CaldelixConversion("mntA", CaldelixTypeV3 = "JMONT")]
        public decimal MontantAdulte { get; set; }

        [CaldelixConversion("mntE", CaldelixTypeV3 = "JMONT")]
        public decimal MontantEnfant { get; set; }

        /// <summary>
        /// The overrun values are strings of up to five characters, not decimals like MontantAdulte
        /// and MontantEnfant.
        /// </summary>
        [MaxLength(5)]
        [CaldelixConversion("depA")]
        public string DepassementAdulte { get; set; }

        [MaxLength(5)]
        [CaldelixConversion("depE")]
        public string DepassementEnfant { get; set; }

        [CaldelixConversion("impdep")]
        public Boolean IsPrintDepassemnt { get; set; }

        [CaldelixConversion("typSP")]
        public char TypeSoinActe { get; set; }

        [CaldelixConversion("chron")]
        public Boolean IsChronometre { get; set; }

        [CaldelixConversion("codeGr")]
        public UInt16 CodeGraphique { get; set; }

        [CaldelixConversion("bcodeEff")]
        public byte FlagEffacement { get; set; }

        /// <summary>
        /// Flag Face Racine
        /// </summary>
        [CaldelixConversion("Flags")]
        public UInt16 FlagsFaceCouronneRacine { get; set; }

        /// <summary>
        /// CouleurActe is an unsigned 32-bit value and is stored as given, with no format checked
        /// here.
        /// </summary>
        [CaldelixConversion("Color")]
        public UInt32 CouleurActe { get; set; }

        /// <summary>
        /// Cas particulier IsAffichage n'est pas utilisé. Dans ParamDyn il y a toujours le schéma affichage donc il y bien un schéma prévu pour l'acte, mais attention, cela n'indique pas si ce schéma est l'actuel.
        /// </summary>
        [CaldelixConversion("afCod")]
        public Boolean IsDisplaySchemaActuel { get; set; }

        /// <summary>
        /// Mutuel allows the longest text in this class, 160 characters.
        /// </summary>
        [CaldelixConversion("mutuel")]
        [MaxLength(160)]
        public string Mutuel { get; set; }

        [CaldelixConversion("nbdents")]
        public byte NombreDents { get; set; }

        [CaldelixConversion("numdent")]
        public byte NumeroDent { get; set; }

        [CaldelixConversion("ObsFlags")]
        public byte FlagsObservation { get; set; }

        [MaxLength(2)]
        [CaldelixConversion("lbldent")]
        public String LibelleRemplacantNumeroDent { get; set; }

        /// <summary>
        /// Duree is an unsigned int, and this class gives no unit for it.
        /// </summary>
        [CaldelixConversion("duree")]
        public uint Duree { get; set; }

        [CaldelixConversion("TypeZ")]
        public byte TypeRadioZ { get; set; }

        [CaldelixConversion("position")]
        public UInt16 Position { get; set; }

        [CaldelixConversion("IsEuro")]
        public Boolean IsEuro { get; set; }

        [CaldelixConversion("IsTrace")]
        public Boolean IsTracabilite { get; set; }

        /// <summary>
        /// CodeTranspo = Sélection d'un prix de reference
        /// </summary>
        [CaldelixConversion("numCodeTranspo")]
        public UInt16 IndexCodeTranspo { get; set; }

        [CaldelixConversion("bFlagCCAM")]
        public UInt16 FlagsCCAM { get; set; }

        /// <summary>
        /// Actes is the only property without a CaldelixConversion attribute. It is not
        /// initialised, so it is null until assigned.
        /// </summary>
        public List<ActeParamV3> Actes { get; set; }
    }
}
