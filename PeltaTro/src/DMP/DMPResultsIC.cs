/*
 * Reply and payload types for the DMP calls, with explicit casts that turn an
 * EntitiesV3.ClientCarteAdri client into the parts of the hl_createDmp payload.
 * DMPAdministrativeData casts the client to PatientData, which casts it on to ExtendedCivil and
 * ExtendedContactDetails. VitaleData is cast separately from the same client. Each cast shown
 * returns null for a null client.
 */
using Newtonsoft.Json;

using PeltaTro.Extensions;

namespace PeltaTro.DMP
{
    public class SessionResultIC : StatusResultIC
    {
        #region Propriétés

        [JsonProperty("s_serviceVersion")]
        public string Version
        {
            get; set;
        }

        [JsonProperty("s_sessionId")]
		public string Session
		{
			get; set;
		}

        #endregion
    }
	public class ExtendedContactDetails
	{
		#region Propriétés

		/// <summary>
		/// Has no JsonProperty, so Newtonsoft writes it under the property name ContactDetails.
		/// </summary>
		public ContactDetails ContactDetails { get; set; }

		[JsonProperty("s_country")]
		public string Country { get; set; }

		#endregion

		#region Surcharge d'opérateurs
		
		/// <summary>
		/// Takes its contact fields from the ContactDetails cast and always sets Country to FRANCE,
		/// whatever the client holds.
		/// </summary>
		public static explicit operator ExtendedContactDetails(EntitiesV3.ClientCarteAdri p)
		{
			if (p==null)
			{
				return null;
			}
			return new ExtendedContactDetails() {ContactDetails = (ContactDetails)p, Country = "FRANCE"};
		}
		#endregion
	}

	public class PatientOppositionOpt
	{
		#region Propriétés

		[JsonProperty("i_brisDeGlaceOpposition")]
		public int IsOpposedToBrisDeGlace { get; set; }

		[JsonProperty("i_centre15Opposition")]
		public int IsOpposedToCentre15 { get; set; }

		#endregion
	}

	public class PatientData
	{
		#region Propriétés
		[JsonProperty("s_insc")]
		public string INSC { get; set; }

		[JsonProperty("ExtendedCivilStatus")]
		public ExtendedCivil ExtCiv { get; set; }

		public ExtendedContactDetails ExtendedContactDetails { get; set; }
		#endregion

		#region Surcharges d'opérateurs

		public static explicit operator PatientData(EntitiesV3.ClientCarteAdri p)
		{
			if (p==null)
			{
				return null;
			}
			// INSC is copied from the client's ISNC field, while civil status and contact details
			// come from their own explicit casts.
			return new PatientData() { INSC = p.ISNC, ExtCiv = (ExtendedCivil)p,  ExtendedContactDetails = (ExtendedContactDetails)p };
		}

		#endregion
	}

	public class DMPAdministrativeData
	{
		#region Propriétés

		public PatientData PatientData { get; set; }

		[JsonProperty("PatientOppositionsStatus")]
		public PatientOppositionOpt OppostionRules { get; set; }

		[JsonProperty("i_guardian")]
		public Guardian GuardianStatus { get; set; }

		#endregion

		#region Surcharges d'opérateurs

		public static explicit operator DMPAdministrativeData(EntitiesV3.ClientCarteAdri p)
		{
			if (p==null)
			{
				return null;
			}
			// GuardianStatus is fixed to Guardian.No and OppostionRules is left null, so this cast
			// sends no opposition settings.
			var GuardianStatus = Guardian.No;
			return new DMPAdministrativeData() {PatientData = (PatientData)p, GuardianStatus = GuardianStatus};
		}

		#endregion
	}

	public class VitaleData
	{
		#region Propriétés

		[JsonProperty("s_name")]
		public string Name { get; set; }

		[JsonProperty("s_birthName")]
		public string BirthName { get; set; }

		[JsonProperty("s_given")]
		public virtual string FirstName { get; set; }

		[JsonProperty("s_birthDay")]
		public virtual string BirthDay { get; set; }

		#endregion

		#region Surcharges d'opérateurs
		
		public static explicit operator VitaleData(EntitiesV3.ClientCarteAdri p)
		{
			// The cast yields null when the client or its Client2 part is missing, or when the
			// Vitale birth date is blank.
			if (p==null  || p.Client2 == null || string.IsNullOrWhiteSpace(p.Client2.BeneficiaireSV?.DateNaissanceSV))
			{
				return null;
			}

			// The birth date is reformatted by ConvertSVDayOfBirthToDMPDayOfBirth before it is
			// sent.
			var dateStr = p.Client2.BeneficiaireSV?.DateNaissanceSV.ConvertSVDayOfBirthToDMPDayOfBirth();
			var birthName = p.Client2.BeneficiaireSV.NomUsuel;
			// Name prefers BeneficiaireSV.NomUsuel and falls back to EtatCivilPatient.Nom when
			// that is blank. BirthName always takes EtatCivilPatient.Nom, so the two match when
			// NomUsuel is blank.
			if (string.IsNullOrWhiteSpace(birthName))
			{
				birthName = p.Client2.EtatCivilPatient.Nom;
			}

			return new VitaleData() {Name = birthName, BirthDay = dateStr, FirstName = p.Client2.EtatCivilPatient.Prenom, BirthName = p.Client2.EtatCivilPatient.Nom};
		}
		#endregion
	}
}
