using System;
using System.ComponentModel.DataAnnotations;

using Newtonsoft.Json;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    /// Entité représentant une période de couverture d'un dossier patient dans CyvelixV2
    /// </summary>
    public class CouverturePeriodeV3
	{
		/// <summary>
		/// Date de début de validité de la couverture
		/// </summary>
		[CaldelixConversion("DateDebut")]
		public DateTime DateDebut { get; set; }

		/// <summary>
		/// Date de fin de validité de la couverture
		/// </summary>
		[CaldelixConversion("DateFin")]
		public DateTime DateFin { get; set; }

		/// <summary>
		/// Code ALD <!-- max 1 caractères -->
		/// </summary>
		[MaxLength(1)]
		[CaldelixConversion("CodeALD")]
		public string CodeALD { get; set; }

		/// <summary>
		/// Code de la situation de la couverture <!-- max 4 caractères -->
		/// </summary>
		[MaxLength(4)]
		[CaldelixConversion("CodeSituation")]
		public string CodeSituation { get; set; }

		/// <summary>
		/// Retourne une copie profonde de l'instance '<see cref="CouverturePeriodeV3"/>'.
		/// </summary>
		/// <returns>Copie profonde</returns>
		public CouverturePeriodeV3 DeepCopy()
		{
			// The two DateTime values are copied by value and the two strings are immutable, so
			// MemberwiseClone already gives an independent copy.
			var couverturePeriodeV3 = (CouverturePeriodeV3)this.MemberwiseClone();
			// Adding a mutable reference property here would make it shared between the two
			// instances.
			return couverturePeriodeV3;
		}
	}
}
