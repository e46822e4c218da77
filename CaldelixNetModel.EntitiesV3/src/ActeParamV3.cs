/*
 * Defines a plain data entity for a parametered act, with no behaviour, methods or shared state of
 * its own. Each property is paired, through a CaldelixConversion attribute, with a short source
 * field name. A few properties also carry a CaldelixTypeV3 tag. Text properties bound their length
 * with MaxLength, so the attributes hold the whole mapping and size rules.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace CaldelixNetModel.EntitiesV3
{
    public class ActeParamV3
    {
        /// <summary>
        /// Champ Txt[6]
        /// </summary>
        [MaxLength(6)]
        [CaldelixConversion("code")]
        public string CodeActeParam { set; get; }

        /// <summary>
        /// Champ Txt[2]
        /// </summary>
        [MaxLength(2)]
        [CaldelixConversion("Fam")]
        public string CodeFamille { set; get; }

        /// <summary>
        /// Stored as ushort, so cabinet numbers are limited to 0 to 65535 and cannot be negative.
        /// </summary>
        [CaldelixConversion("cabinet")]
        public ushort NumeroCabinet { set; get; }

        /// <summary>
        /// Champ Txt[20]
        /// </summary>
        [MaxLength(20)]
        [CaldelixConversion("libel")]
        public string NomActeParam { set; get; }

        /// <summary>
        /// Champ Txt[5]
        /// </summary>
        [MaxLength(5)]
        [CaldelixConversion("cdSS")]
        public string CodeSecu { set; get; }

        /// <summary>
        /// The two coefficients share the JCOEF type tag, which sets them apart from the
        /// JMONT-tagged amounts below even though all four are decimal.
        /// </summary>
        [CaldelixConversion("coefA", CaldelixTypeV3 = "JCOEF")]
        public decimal CoeffAdulte { set; get; }

        [CaldelixConversion("coefE", CaldelixTypeV3 = "JCOEF")]
        public decimal CoeffEnfant { set; get; }

        [CaldelixConversion("fSS")]
        public bool IsPrintFeuilleSoin { set; get; }

        [CaldelixConversion("fProt")]
        public bool IsPrintFeuilleProthese { set; get; }

        [CaldelixConversion("fStom")]
        public bool IsPrintFeuilleStomato { set; get; }


        /// <summary>
        /// The adult and child amounts are both decimal and tagged JMONT. The overrun fields below,
        /// by contrast, are kept as five-character strings.
        /// </summary>
        [CaldelixConversion("mntA", CaldelixTypeV3 = "JMONT")]
        public decimal MontantAdulte { set; get; }

        [CaldelixConversion("mntE",CaldelixTypeV3="JMONT")]
        public decimal MontantEnfant { set; get; }

        /// <summary>
        /// Champ Txt[5]
        /// </summary>
        [MaxLength(5)]
        [CaldelixConversion("depA")]
        public string DepassementAdulte { set; get; }

        /// <summary>
        /// Champ Txt[5]
        /// </summary>

        [MaxLength(5)]
        [CaldelixConversion("depE")]
        public string DepassementEnfant { set; get; }

        [CaldelixConversion("impdep")]
        public bool IsPrintDepassemnt { set; get; }

        /// <summary>
        /// A single char rather than a string, so exactly one character is held.
        /// </summary>
        [CaldelixConversion("typSP")]
        public char TypeSoinActe { get; set; }

        [CaldelixConversion("chron")]
        public bool IsChronometre { set; get; }

        [CaldelixConversion("codeGr")]
        public UInt16 CodeGraphique { set; get; }

        [CaldelixConversion("bcodeEff")]
        public byte FlagEffacement { set; get; }

        /// <summary>
        /// A 16-bit field that packs several flags into one value rather than using separate bool
        /// properties.
        /// </summary>
        [CaldelixConversion("Flags")]
        public UInt16 FlagsFaceCouronneRacine { set; get; }

        [CaldelixConversion("Color")]
        public uint CouleurActe { set; get; }

        [CaldelixConversion("afCod")]
        public bool IsDisplaySchemaActuel { set; get; }

        /// <summary>
        /// Unlike its siblings, this property holds a nested DepassementCMUV3 object rather than a
        /// scalar value.
        /// </summary>
        [CaldelixConversion("depasCMU")]
        public DepassementCMUV3 DepassementCMU { set; get; }

        [CaldelixConversion("nbdents")]
        public byte NombreDents { set; get; }

        [CaldelixConversion("numdent")]
        public byte NumeroDent { set; get; }

        [CaldelixConversion("ObsFlags")]
        public byte FlagsObservation { set; get; }

        /// <summary>
        /// MaxLength(2) caps this at two characters, like CodeFamille.
        /// </summary>
        [MaxLength(2)]
        [CaldelixConversion("lbldent")]
        public string LibelleRemplacantNumeroDent { set; get; }


        [CaldelixConversion("duree")]
        public uint Duree { set; get; }




        [CaldelixConversion("TypeZ")]
        public byte TypeRadioZ { set; get; }


        [CaldelixConversion("position")]
        public UInt16 Position { set; get; }


        [CaldelixConversion("IsEuro")]
        public bool IsEuro { set; get; }

        [CaldelixConversion("IsTrace")]
        public bool IsTracabilite { set; get; }

        [CaldelixConversion("numCodeTranspo")]
        public UInt16 IndexCodeTranspo { set; get; }

        /// <summary>
        /// A 16-bit flag field, in the same form as the flags above.
        /// </summary>
        [CaldelixConversion("bFlagCCAM")]
        public UInt16 FlagsCCAM { set; get; }
    }
}
