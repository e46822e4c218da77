/*
 * Describes one sent letter: a title and folder of up to 8 characters each, a section of up to 10,
 * a send date and a single-character printed flag. ClientV3 declares at most four of these in
 * Lettres.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace CaldelixNetModel.EntitiesV3
{
   // JLETTRE
   public class LettreEnvoiV3
   {
      [MaxLength(8), CaldelixConversion("titre")]
      public string Titre { get; set; } // 8 chars max

      [CaldelixConversion("date")]
      public DateTime DateEnvoi { get; set; }

      [CaldelixConversion("imprime")]
      public char CabinetImprime { get; set; }            // O, N, M ​(imprimé)​

      [MaxLength(8), CaldelixConversion("dossier")]
      public string Dossier { get; set; }     // 8 chars

      [MaxLength(10), CaldelixConversion("rubrique")]
      public string Rubrique { get; set; }    // 10 chars
   }
}
