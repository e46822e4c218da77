using Cyvelix.BorlandCompatibility.SystemRelated;
using System;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.CaldelixNetModel.EntitiesV3.Acte
{
    /// <summary>
    /// Procedure observation record. Field types and widths must match the stored record for
    /// conversion to succeed.
    /// </summary>
    public class ObservationActeV3
    {
        /// <summary>
        /// Signed 16-bit: -32768 to 32767
        /// Unsigned 16-bit: 0 to 65535
        ///  Cabinet: Signed 16-bit;
        /// </summary>
        [CaldelixConversion("cabinet")]
        public Int16 NumeroCabinet { get; set; }

        /// <summary>
        /// IMPORTANT code.acte longueur est de 5 + le caractère de fin de chaine = TAN (string) donc Taille = 6 caractères
        /// Longueur Code*::*Acte       : TAnsiChar=AnsiString[5]; 
        /// </summary>
        [MaxLength(6)]
        [CaldelixConversion("code")]
        public string CodeActe { get; set; }

        /// <summary>
        /// Longueur Texte*::*Attente   : Integer; pas de conversion integer->short dans le wrapper
        /// TAILLE DE LA CHAINE
        /// </summary>
        [CaldelixConversion("txtsize")]
        public Int16 TextSize { get; set; }

        /// <summary>
        /// IMPORTANT table attente Observation...
        /// Longueur Texte*::*Attente   : TAnsiChar=string[160]**16384; 
        /// "Taille de la chaîne pour une variable Btrieve CHARTYPE ? index_len = 164010000h (asciiZ ou asciiP et variable > 160)"
        /// causes "BTRIEVE_DESTSIZE_TOO_BIG" if it not 0x00
        /// </summary>
        [MaxLength(16374)]
        [CaldelixConversion("Texte")]
        public string TexteObservation { get; set; }
    }

    /// <summary>
    /// Key selectors for observation lookups, by cabinet code or by act code.
    /// </summary>
    public enum ObservationParamKey
    {
        CabCode = 0,
        ActeCode = 1
    }
}
