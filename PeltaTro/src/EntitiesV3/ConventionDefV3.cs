using System.ComponentModel.DataAnnotations;

using Newtonsoft.Json;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    /// Entité représentant une convention de tiers payant dans CyvelixV2
    /// </summary>
    public class ConventionDefV3
	{
		/// <summary>
		/// Référence de la convention <!-- max 11 caractères -->
		/// </summary>
        [MaxLength(11)]
		[CaldelixConversion("Reference")]
        public string Reference { get; set; }

		/// <summary>
		/// Identifiant CPS de la convention <!-- max 11 caractères -->
		/// </summary>
		[MaxLength(11)]
		[CaldelixConversion("Identifiant")]
		public string Identifiant { get; set; }

		/// <summary>
		/// Libellé de la convention <!-- max 31 caractères -->
		/// </summary>
		[MaxLength(31)]
		[CaldelixConversion("Libelle")]
		public string Libelle { get; set; }

		/// <summary>
		/// Groupe (sécurité sociale ou mutuelle) <!-- max 2 caractères -->
		/// </summary>
		[MaxLength(2)]
		[CaldelixConversion("Groupe")]
		public string Groupe { get; set; }

		/// <summary>
		/// Type de prise en charge (à 100% ou part) <!-- max 3 caractères -->
		/// </summary>
		[MaxLength(3)]
		[CaldelixConversion("Type")]
		public string Type { get; set; }

		/// <summary>
		/// Critère de validité (spécialité ou dentiste) <!-- max 10 caractères -->
		/// </summary>
		[MaxLength(10)]
		[CaldelixConversion("Critere")]
		public string Critere { get; set; }

		/// <summary>
		/// Caisse avec convention ou non <!-- max 2 caractères -->
		/// </summary>
		[MaxLength(2)]
		[CaldelixConversion("Accord")]
		public string Accord { get; set; }

		/// <summary>
		/// Identifiant du centre gestionnaire <!-- max 11 caractères -->
		/// </summary>
		[MaxLength(11)]
		[CaldelixConversion("Organisme")]
		public string Organisme { get; set; }

		/// <summary>
		/// Nom du centre gestionnaire <!-- max 31 caractères -->
		/// </summary>
		[MaxLength(31)]
		[CaldelixConversion("LibelOrganisme")]
		public string LibelleOrganisme { get; set; }

		/// <summary>
		/// Top désactivation de la convention <!-- max 2 caractères -->
		/// </summary>
		[MaxLength(2)]
		[CaldelixConversion("Desactive")]
		public string Desactive { get; set; }

		/// <summary>
		/// Pas d'aiguillage <!-- max 2 caractères -->
		/// </summary>
		[MaxLength(2)]
		[CaldelixConversion("Aiguillage")]
		public string Aiguillage { get; set; }

		/// <summary>
		/// Ancienne formule papier <!-- max 2 caractères -->
		/// </summary>
		[MaxLength(2)]
		[CaldelixConversion("Papier")]
		public string Papier { get; set; }

		/// <summary>
		/// Interdiction d'annuler un devis réalisé <!-- max 2 caractères -->
		/// </summary>
		[MaxLength(2)]
		[CaldelixConversion("DRE_Annul")]
		public string AnnulationDRE { get; set; }

		/// <summary>
		/// Interdiction de rectifier un devis réalisé <!-- max 2 caractères -->
		/// </summary>
		[MaxLength(2)]
	    [CaldelixConversion("DRE_Rectif")]
		public string RectificationDRE { get; set; }

		/// <summary>
		/// Code de l'interlocuteur <!-- max 11 caractères -->
		/// </summary>
		[MaxLength(11)]
		[CaldelixConversion("Operateur")]
		public string Operateur { get; set; }

		/// <summary>
		/// Type de routage <!-- max 3 caractères -->
		/// </summary>
		[MaxLength(3)]
		[CaldelixConversion("Routage")]
		public string Routage { get; set; }

		/// <summary>
		/// Hôte con télétranssission <!-- max 4 caractères -->
		/// </summary>
		[MaxLength(4)]
		[CaldelixConversion("Hote")]
		public string Hote { get; set; }

		/// <summary>
		/// Nom de domaine pour la connexion internet <!-- max 21 caractères -->
		/// </summary>
		[MaxLength(21)]
		[CaldelixConversion("Domaine")]
		public string Domaine { get; set; }

		/// <summary>
		/// Retourne une copie profonde de l'instance '<see cref="ConventionDefV3"/>'.
		/// </summary>
		/// <returns>Copie profonde</returns>
		public ConventionDefV3 DeepCopy()
		{
			// Every property is a string, and strings are immutable, so a memberwise clone is
			// enough for a full independent copy. Any mutable reference field added later would be
			// shared between source and copy.
			var conventionV3 = (ConventionDefV3)this.MemberwiseClone();
			// Returns a copy that is independent for all current fields.
			return conventionV3;
		}
	}
}
