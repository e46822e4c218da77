/*
 * Records a supporting document as a signed short nature code, a validity date and an origin text
 * of up to 35 characters, each under a CaldelixConversion name.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace CaldelixNetModel.EntitiesV3
{
   public class JustificatifV3
   {
      [CaldelixConversion("Nature")]
      public short Nature { get; set; }   // JNATUREJ :  1 (JUST_CMU),2 (PAPIER_VERT),3 (PAPIER_BLANC)

      [CaldelixConversion("DateVal")]
      public DateTime DateValidite { get; set; }

      [MaxLength(35), CaldelixConversion("Origine")]
      public string Origine { get; set; }
   }
}
