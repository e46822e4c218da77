using System;
using System.ComponentModel.DataAnnotations;

using Newtonsoft.Json;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    /// Entité représentant un lettre à envoyée à un patient dans CyvelixV2
    /// </summary>
    public class LettreEnvoiV3
	{
		/// <summary>
		/// Titre de la lettre à envoyée <!-- max 8 caractères -->
		/// </summary>
		[MaxLength(8)]
		[CaldelixConversion("titre")]
		public string Titre { get; set; }

		/// <summary>
		/// Date d'envoi de la lettre
		/// </summary>
		[CaldelixConversion("date")]
		public DateTime DateEnvoi { get; set; }

		/// <summary>
		/// Top lettre imprimée <!-- O/N -->
		/// </summary>
		[CaldelixConversion("imprime")]
		public Char CabinetImprime { get; set; }

		/// <summary>
		/// Dossier concerné par la lettre <!-- max 8 caractères -->
		/// </summary>
		[MaxLength(8)]
		[CaldelixConversion("dossier")]
		public string Dossier { get; set; }

		/// <summary>
		/// Rubrique concernée par la lettre <!-- max 10 caractères -->
		/// </summary>
		[MaxLength(10)]
		[CaldelixConversion("rubrique")]
		public string Rubrique { get; set; }

		/// <summary>
		/// Retourne une copie profonde de l'instance '<see cref="LettreEnvoiV3"/>'.
		/// </summary>
		/// <returns>Copie profonde</returns>
		public LettreEnvoiV3 DeepCopy()
		{
			// ClientV3.DeepCopy calls this for each letter; a memberwise clone suffices because
			// the char, the DateTime and the strings cannot be mutated through a shared reference.
			var lettreEnvoiV3 = (LettreEnvoiV3)this.MemberwiseClone();
			// Returns the independent copy.
			return lettreEnvoiV3;
		}
	}
}
