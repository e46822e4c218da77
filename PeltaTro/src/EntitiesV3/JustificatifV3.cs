using System;
using System.ComponentModel.DataAnnotations;

using Newtonsoft.Json;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    /// Entité représentant un justificatif dans CyvelixV2
    /// </summary>
    public class JustificatifV3
	{

		/// <summary>
		/// Nature du justificatif (0= JUSTIFICATIF CMU de base ; 1= JUSTIFICATIF AME ; 2= JUSTIFICATIF source ALD ; 3= JUSTIFICATIF maladie professionnelle ; 4= JUSTIFICATIF dossier MDPH ; 5= JUSTIFICATIF carte invalidité ; 6= ATTESTATION ASSURE social (Complémentaire Santé Solidaire (ii : 2008-07-21, 2019-12-31 (V.2019)) ; 7= DISPOSITIF MEDICAL A DOMICILE (dossier ALD "Diabète type I") ; 8= JUSTIFICATIF attestation maternité ; 9= JUSTIFICATIF accident du travail ; 10= JUSTIFICTIF accident de sport ; 11= JUSTIFICATIF Maladie extérieure ; 12=JUSTIFICATIF Article 115 ; 13=ATTESTATION DE PRISE EN CHARGE (parcours de soin). 
		/// </summary>
		[CaldelixConversion("Nature")]
		public Int16 Nature { get; set; }

		/// <summary>
		/// Date de validité du justificatif <!-- jj/mm/aaaa -->
		/// </summary>
		[CaldelixConversion("DateVal")]
		public DateTime DateValidite { get; set; }

		/// <summary>
		/// Origine du justificatif <!-- max 35 caractères -->
		/// </summary>
		[MaxLength(35)]
		[CaldelixConversion("Origine")]
		public string Origine { get; set; }

		/// <summary>
		/// Retourne une copie profonde de l'instance '<see cref="JustificatifV3"/>'.
		/// </summary>
		/// <returns>Copie profonde</returns>
		public JustificatifV3 DeepCopy()
		{
			// Nature is a value type, the date is a DateTime and Origine is an immutable string,
			// so the shallow clone is already independent of the source.
			var justificatifV3 = (JustificatifV3)this.MemberwiseClone();
			// Nature is not checked against the listed codes, so any Int16 value is carried
			// through unchanged.
			return justificatifV3;
		}
	}
}
