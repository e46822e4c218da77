/*
 * Identifies a practitioner by a number, a one-character key, a civility and names. ToString
 * prints the number and key in parentheses, joined by a dot, followed by the three name parts
 * separated by spaces; null parts print as empty text.
 */
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
   // LSTCLIENTS3
   public class IdentPraticienV3
   {
      [MaxLength(30), CaldelixConversion("NoIdent")]
      public string NumeroIdent { get; set; }

      [MaxLength(1), CaldelixConversion("Cle")]
      public string Cle { get; set; }

      [MaxLength(2), CaldelixConversion("Civil")]
      public string Civil { get; set; }

      [MaxLength(27), CaldelixConversion("Nom")]
      public string Nom { get; set; }

      [MaxLength(27), CaldelixConversion("Prenom")]
      public string Prenom { get; set; }

      public override string ToString()
      {
         // For example "(123.4) DR NOM PRENOM".
         return $"({NumeroIdent}.{Cle}) {Civil} {Nom} {Prenom}";
      }
   }
}
