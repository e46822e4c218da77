/*
 * An identity record made of a number, civility and names; it differs from EtatCivilV3 and
 * EtatCivil3V3 only in its MaxLength limits, here 3, 27 and 27.
 */
using System.ComponentModel.DataAnnotations;

namespace CaldelixNetModel.EntitiesV3
{
   public class EtatCivil2V3
   {
      [CaldelixConversion("numero")]
      public uint Numero { get; set; }

      [MaxLength(3), CaldelixConversion("civil")]
      public string Civilite { get; set; }

      [MaxLength(27), CaldelixConversion("nom")]
      public string Nom { get; set; }

      [MaxLength(27), CaldelixConversion("prenom")]
      public string Prenom { get; set; }
   }
}
