using System;
using System.ComponentModel.DataAnnotations;

using Newtonsoft.Json;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    /// Entité représentant une période de dates d'un dossier patient dans CyvelixV2
    /// </summary>
    public class DatePeriodeV3
	{
		/// <summary>
		/// Date de début de la période
		/// </summary>
		[CaldelixConversion("DateDebut")]
		public DateTime DateDebut { get; set; }

		/// <summary>
		/// Date de fin de la période
		/// </summary>
		[CaldelixConversion("DateFin")]
		public DateTime DateFin { get; set; }

		/// <summary>
		/// Retourne une copie profonde de l'instance '<see cref="DatePeriodeV3"/>'.
		/// </summary>
		/// <returns>Copie profonde</returns>
		public DatePeriodeV3 DeepCopy()
		{
			// Both fields are DateTime value types, so a shallow clone is a complete copy. Nothing
			// checks that DateDebut precedes DateFin.
			var datePeriodeV3 = (DatePeriodeV3)this.MemberwiseClone();
			// Returns the independent copy.
			return datePeriodeV3;
		}
	}
}
