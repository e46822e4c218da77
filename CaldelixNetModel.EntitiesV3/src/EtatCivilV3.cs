/*
 * The narrowest identity variant, used by ClientV3 for the patient, the payer and the
 * correspondents: civility up to 3 characters, and names up to 20 each.
 */
using System.ComponentModel.DataAnnotations;

namespace CaldelixNetModel.EntitiesV3
{
   // JCiviV3
   public class EtatCivilV3
   {
      [CaldelixConversion("numero")]
      public uint Numero { get; set; }

      [MaxLength(3), CaldelixConversion("civil")]
      public string Civilite { get; set; }

      [MaxLength(20), CaldelixConversion("nom")]
      public string Nom { get; set; }

      [MaxLength(20), CaldelixConversion("prenom")]
      public string Prenom { get; set; }
   }
}
