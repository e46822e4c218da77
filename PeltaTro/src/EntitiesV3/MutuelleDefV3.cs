using System;
using System.ComponentModel.DataAnnotations;

using Newtonsoft.Json;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    /// Entité représentant la définition d'une mutuelle (extrait de MUTQVA) dans CyvelixV2
    /// </summary>
    public class MutuelleDefV3
	{
		/// <summary>
		/// Identification de la mutuelle <!-- max 16 caractères -->
		/// </summary>
		[MaxLength(16)]
		[CaldelixConversion("Mut_Ident")]
		public string IdentificationMutuelle { get; set; }

		/// <summary>
		/// Identification de l'AMC liée à la mutuelle <!-- max 16 caractères -->
		/// </summary>
		[MaxLength(16)]
		[CaldelixConversion("AMC_Ident")]
		public string IdentifiactionAMC { get; set; }

		/// <summary>
		/// Libellé des garanties exprimées par la mutuelle <!-- max 30 caractères -->
		/// </summary>
		[MaxLength(30)]
		[CaldelixConversion("Mut_Garantie")]
		public string Garanties { get; set; }

		/// <summary>
		/// Type de la mutuele: 1=CodeSara ; 2=RefCnam. <!-- max 1 caractères -->
		/// </summary>
		[CaldelixConversion("Mut_Type")]
		public Int16 TypeMutuelle { get; set; }

		/// <summary>
		/// Code ouvre droit <!-- max 1 caractère -->
		/// </summary>
		[MaxLength(1)]
		[CaldelixConversion("Mut_OuvreDroit")]
		public string OuvreDroit { get; set; }

		/// <summary>
		/// Origine de la mutuelle (O=carte ; N=carte tablette ; blanc=autres) <!-- O/N -->
		/// </summary>
		[CaldelixConversion("FromCarte")]
		public char OrigineMutuelle { get; set; }

		/// <summary>
		/// Libre pour usage futur <!-- O/N -->
		/// </summary>
		[CaldelixConversion("RUF1")]
		public char RUF1 { get; set; }

		/// <summary>
		/// Retourne une copie profonde de l'instance '<see cref="MutuelleDefV3"/>'.
		/// </summary>
		/// <returns>Copie profonde</returns>
		public MutuelleDefV3 DeepCopy()
		{
			// The Int16, the two chars and the immutable strings all copy safely by value or by
			// shared immutable reference, so this clone is a full copy.
			var mutuelleDefV3 = (MutuelleDefV3)this.MemberwiseClone();
			// TypeMutuelle is not checked against 1 or 2, so any value is kept as is.
			return mutuelleDefV3;
		}
	}
}
