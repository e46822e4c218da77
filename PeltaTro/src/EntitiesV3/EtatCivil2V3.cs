using System.ComponentModel.DataAnnotations;

using Newtonsoft.Json;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    /// Entité représentant une identité dans CyvelixV2
    /// Cette classe est un buffer pour les fichiers B2C1,B2C2,B2C3
    /// </summary>
    public class EtatCivil2V3
	{

		/// <summary>
		/// Numéro d'identificaiton
		/// </summary>
		[CaldelixConversion("numero")]
		public uint Numero { get; set; }

		/// <summary>
		/// Civilité <!-- max 3 caractères -->
		/// </summary>
		[MaxLength(3)]
		[CaldelixConversion("civil")]
		public string Civilite { get; set; }

		/// <summary>
		/// Nom <!-- max 27 caractères -->
		/// </summary>
		[MaxLength(27)]
		[CaldelixConversion("nom")]
		public string Nom { get; set; }

		/// <summary>
		/// Prénom <!-- max 27 caractères -->
		/// </summary>
		[MaxLength(27)]
		[CaldelixConversion("prenom")]
		public string Prenom { get; set; }

		/// <summary>
		/// Numbered label used for display; a null Civilite, Nom or Prenom is formatted as an empty
		/// string by interpolation, not as an error.
		/// </summary>
		public override string ToString()
		{
			// For example, Numero 42 with "M", "DUPONT", "JEAN" gives "(42) M DUPONT JEAN".
			return $"({Numero}) {Civilite} {Nom} {Prenom}";
		}

		/// <summary>
		/// Retourne une copie profonde de l'instance '<see cref="EtatCivil2V3"/>'.
		/// </summary>
		/// <returns>Copie profonde</returns>
		public EtatCivil2V3 DeepCopy()
		{
			// The number is a value type and the three strings are immutable, so this shallow
			// clone is a full deep copy.
			var etatCivil2V3 = (EtatCivil2V3)this.MemberwiseClone();
			// Returns the independent copy.
			return etatCivil2V3;
		}
	}
}
