/*
 * Uses the same four properties and CaldelixConversion names as EtatCivilV3, with wider limits: 30
 * for Civilite, and 80 each for Nom and Prenom.
 */
using System.ComponentModel.DataAnnotations;

namespace CaldelixNetModel.EntitiesV3
{
   public class EtatCivil3V3
   {
      [CaldelixConversion("numero")]
      public uint Numero { get; set; }

      [MaxLength(30), CaldelixConversion("civil")]
      public string Civilite { get; set; }

      [MaxLength(80), CaldelixConversion("nom")]
      public string Nom { get; set; }

      [MaxLength(80), CaldelixConversion("prenom")]
      public string Prenom { get; set; }
   }
}
