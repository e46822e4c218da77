/*
 * Plain record linking a patient id to an organism id and an optional agreement date.
 */
using System;

namespace PeltaTro.ThirdParty.Feedji {
	public class FeedjiPatient {
		public int				PatientId				{ get; set; }
		public string			SupportedByOrganismId	{ get; set; }
		public DateTime?		AgreementDate_locale	{ get; set; }
	}
}
