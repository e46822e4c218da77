using System.ComponentModel.DataAnnotations;

using Newtonsoft.Json;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    /// Entité représentant un état civil dans CyvelixV2
    /// </summary>
    public class EtatCivilV3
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
		/// Nom <!-- max 20 caractères -->
		/// </summary>
		[MaxLength(20)]
		[CaldelixConversion("nom")]
		public string Nom { get; set; }

		/// <summary>
		/// Prénom <!-- max 20 caractères -->
		/// </summary>
		[MaxLength(20)]
		[CaldelixConversion("prenom")]
		public string Prenom { get; set; }

		/// <summary>
		/// Used by ClientV3.ToString only indirectly, since that method reads the fields itself
		/// with a different format.
		/// </summary>
		public override string ToString()
		{
			// For example, Numero 7 with "MME", "MARTIN", "ANNE" gives "(7) MME MARTIN ANNE".
			return $"({Numero}) {Civilite} {Nom} {Prenom}";
		}

		/// <summary>
		/// Retourne une copie profonde de l'instance '<see cref="EtatCivilV3"/>'.
		/// </summary>
		/// <returns>Copie profonde</returns>
		public EtatCivilV3 DeepCopy()
		{
			// ClientV3.DeepCopy relies on this for the patient, payer and correspondents; it is
			// enough because every field is a value type or an immutable string.
			var etatCivilV3 = (EtatCivilV3)this.MemberwiseClone();
			// Returns the independent copy.
			return etatCivilV3;
		}

	}
}
