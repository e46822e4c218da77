/*
 * Holds one dated coverage period with a one-character code and a four-character situation code,
 * under matching CaldelixConversion names; nothing checks that DateDebut precedes DateFin.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace CaldelixNetModel.EntitiesV3
{
   public class CouverturePeriodeV3
   {
      [CaldelixConversion("DateDebut")]
      public DateTime DateDebut { get; set; }

      [CaldelixConversion("DateFin")]
      public DateTime DateFin { get; set; }

      [MaxLength(1), CaldelixConversion("CodeALD")]
      public string CodeALD { get; set; }           // T:travail,N:naissance,M:maternité,I:maladie,A:accident

      [MaxLength(4), CaldelixConversion("CodeSituation")]
      public string CodeSituation { get; set; }    // AAAA:AT,AB61,AB9L,AB7M,BCA,CCAM,CMUC,AM,VDIVERS
   }
}
