using System.ComponentModel.DataAnnotations;

using Newtonsoft.Json;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    /// Entité représentant une identité dans CyvelixV2
    /// Cette classe est un buffer pour les fichiers B3C1,B3C2,B3C3
    /// </summary>
    public class EtatCivil3V3
	{

		/// <summary>
		/// Numéro d'identificaiton
		/// </summary>
		[CaldelixConversion("numero")]
		public uint Numero { get; set; }

		/// <summary>
		/// Civilité <!-- max 30 caractères -->
		/// </summary>
		[MaxLength(30)]
		[CaldelixConversion("civil")]
		public string Civilite { get; set; }

		/// <summary>
		/// Nom <!-- max 80 caractères -->
		/// </summary>
		[MaxLength(80)]
		[CaldelixConversion("nom")]
		public string Nom { get; set; }

		/// <summary>
		/// Prénom <!-- max 80 caractères -->
		/// </summary>
		[MaxLength(80)]
		[CaldelixConversion("prenom")]
		public string Prenom { get; set; }

		/// <summary>
		/// Same format as the other civil status types; a null text field is formatted as an empty
		/// string rather than throwing.
		/// </summary>
		public override string ToString()
		{
			// This type has no DeepCopy; callers needing a copy must build one themselves.
			return $"({Numero}) {Civilite} {Nom} {Prenom}";
		}
	}
}
