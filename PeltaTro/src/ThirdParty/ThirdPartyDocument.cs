/*
 * Plain record of a document from a third-party provider, with its kind and file path; upload
 * time, patient and practitioner position are nullable, while creation time is not.
 */
using System;

namespace PeltaTro.ThirdParty {
	public class ThirdPartyDocument {
		public int						DocumentId		{ get; set; }
		public EThirdPartyApplication	Provider		{ get; set; }
		public DateTime?				UploadedAt_utc	{ get; set; }
		public int?						PatientId		{ get; set; }
		public int?						PractitionerPosition { get; set; }
		public EDocumentKind			Kind			{ get; set; }
		public string					FileFullPath	{ get; set; }
		public DateTime				CreatedAt_utc	{ get; set; }
	}
}
