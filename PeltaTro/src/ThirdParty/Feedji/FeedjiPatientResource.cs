/*
 * Patient data built on PersonBaseModel, with phone numbers, birth details and social security
 * details. FeedjiInsuredPatientResource extends it with four codes and, through inheritance, also
 * has its own InsuredPatient property. Birthday is not nullable, so an unset Birthday holds
 * DateTime.MinValue.
 */
using System;

namespace PeltaTro.ThirdParty.Feedji {
	public class FeedjiPatientResource : PersonBaseModel {

		public int			PatientId								{ get; set; }
		public string		SupportedByOrganismId					{ get; set; }
		public DateTime?	AgreementDate_locale					{ get; set; }

		public string		Prefix									{ get; set; }
		public string		PhoneNumber2							{ get; set; }
		public string		PhoneNumber3							{ get; set; }
		public DateTime		Birthday								{ get; set; }
		public string		Nir										{ get; set; }
		public string		SocialSecurityNumber					{ get; set; }
		public string		BirthRank								{ get; set; }

		public FeedjiInsuredPatientResource InsuredPatient { get; set; }
	}

	public class FeedjiInsuredPatientResource : FeedjiPatientResource {
		public string		CodeCaisse								{ get; set; }
		public string		CodeRegime								{ get; set; }
		public string		CodeGestion								{ get; set; }
		public string		CodeMutuelle							{ get; set; }
	}

}
