using System.ComponentModel.DataAnnotations;

using Newtonsoft.Json;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    /// Entité représentant une identité de praticien dans CyvelixV2
    /// </summary>
    public class IdentPraticienV3
	{

		/// <summary>
		/// Numéro d'ident (<!-- max 30 caractères -->
		/// </summary>
		[MaxLength(30)]
		[CaldelixConversion("NoIdent")]
		public string NumeroIdent { get; set; }

		/// <summary>
		/// Clé d'ident<!-- max 1 caractères -->
		/// </summary>
		[MaxLength(1)]
        [CaldelixConversion("Cle")]
		public string Cle { get; set; }

		/// <summary>
		/// Civilité <!-- max 2 caractères -->
		/// </summary>
		[MaxLength(2)]
        [CaldelixConversion("Civil")]
		public string Civil { get; set; }

		/// <summary>
		/// Nom <!-- max 27 caractères -->
		/// </summary>
		[MaxLength(27)]
		[CaldelixConversion("Nom")]
		public string Nom { get; set; }

		/// <summary>
		/// Prénom <!-- max 27 caractères -->
		/// </summary>
		[MaxLength(27)]
		[CaldelixConversion("Prenom")]
		public string Prenom { get; set; }

		/// <summary>
		/// The identifier and its key are joined by a dot; a null Cle leaves a trailing dot.
		/// </summary>
		public override string ToString()
		{
			// For example, NumeroIdent "123" with Cle "4" gives "(123.4) " followed by civility,
			// name and first name.
			return $"({NumeroIdent}.{Cle}) {Civil} {Nom} {Prenom}";
		}
	}
}
