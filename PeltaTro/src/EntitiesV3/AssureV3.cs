using System;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
	/// <summary>
	/// Jeton de l'assuré
	/// </summary>
	public class AssureV3
	{
		/// <summary>
		/// Type d'assuré
		/// </summary>
		[MaxLength(1)]
		[CaldelixConversion("TypeIdent")]
		public string TypeIdent { get; set; }
		/// <summary>
		/// Numéro de régime
		/// </summary>
		[MaxLength(2)]
		[CaldelixConversion("GrRegime")]
		public string CodeRegime { get; set; }
		/// <summary>
		/// Code de caisse
		/// </summary>
		[MaxLength(3)]
		[CaldelixConversion("Caisse")]
		public string CodeCaisse { get; set; }
		/// <summary>
		/// Code de centre
		/// </summary>
		[MaxLength(4)]
		[CaldelixConversion("Centre")]
		public string CodeCentre { get; set; }
		/// <summary>
		/// Code de gestion
		/// </summary>
		[MaxLength(2)]
		[CaldelixConversion("CodeGest")]
		public string CodeGestion { get; set; }
		/// <summary>
		/// Code Sesam sans vitale
		/// </summary>
		[MaxLength(10)]
		[CaldelixConversion("CodeSesamSansVitale")]
		public string CodeSesamSansVitale { get; set; }
		/// <summary>
		/// Flag de Gestion pour l'intégration avec pyxvital
		/// </summary>
		[CaldelixConversion("isPyx")]
		public bool IsPyxVital { get; set; }

		/// <summary>
		/// Clonage de l'objet
		/// </summary>
		/// <returns></returns>
		public AssureV3 DeepCopy()
		{
			// The copy is shallow, but every field is a string or a bool, so no state is shared
			// that can change.
			return (AssureV3)MemberwiseClone();
		}
	}
}
