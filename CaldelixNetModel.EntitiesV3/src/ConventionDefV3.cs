/*
 * Describes one convention as eighteen string properties. Each property's CaldelixConversion name
 * equals the property name except for LibelleOrganisme, AnnulationDRE and RectificationDRE, which
 * map to LibelOrganisme, DRE_Annul and DRE_Rectif. Limits come only from MaxLength attributes; the
 * class has no logic.
 */
using System.ComponentModel.DataAnnotations;

namespace CaldelixNetModel.EntitiesV3
{
   // descconvent
   public class ConventionDefV3
   {
      /// <summary>
      /// Reference, Identifiant, Organisme and Operateur share an 11-character limit, and Libelle
      /// and LibelleOrganisme share 31.
      /// </summary>
      [MaxLength(11), CaldelixConversion("Reference")]
      public string Reference { get; set; }

      [MaxLength(11), CaldelixConversion("Identifiant")]
      public string Identifiant { get; set; }

      [MaxLength(31), CaldelixConversion("Libelle")]
      public string Libelle { get; set; }

      [MaxLength(2), CaldelixConversion("Groupe")]
      public string Groupe { get; set; }

      [MaxLength(3), CaldelixConversion("Type")]
      public string Type { get; set; }

      [MaxLength(10), CaldelixConversion("Critere")]
      public string Critere { get; set; }

      [MaxLength(2), CaldelixConversion("Accord")]
      public string Accord { get; set; }

      [MaxLength(11), CaldelixConversion("Organisme")]
      public string Organisme { get; set; }

      [MaxLength(31), CaldelixConversion("LibelOrganisme")]
      public string LibelleOrganisme { get; set; }

      /// <summary>
      /// Desactive, Aiguillage, Papier and the two DRE fields are 2-character strings rather than
      /// bools, so readers must compare their text values.
      /// </summary>
      [MaxLength(2), CaldelixConversion("Desactive")]
      public string Desactive { get; set; }

      [MaxLength(2), CaldelixConversion("Aiguillage")]
      public string Aiguillage { get; set; }

      [MaxLength(2), CaldelixConversion("Papier")]
      public string Papier { get; set; }

      [MaxLength(2), CaldelixConversion("DRE_Annul")]
      public string AnnulationDRE { get; set; }

      [MaxLength(2), CaldelixConversion("DRE_Rectif")]
      public string RectificationDRE { get; set; }

      [MaxLength(11), CaldelixConversion("Operateur")]
      public string Operateur { get; set; }

      [MaxLength(3), CaldelixConversion("Routage")]
      public string Routage { get; set; }

      [MaxLength(4), CaldelixConversion("Hote")]
      public string Hote { get; set; }

      [MaxLength(21), CaldelixConversion("Domaine")]
      public string Domaine { get; set; }
   }
}
