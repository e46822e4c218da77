/*
 * Plain record of a Feedji devis for one practitioner and patient: its kind, status, error
 * message, UTC creation time, optional update time and machine id.
 */
using System;

namespace PeltaTro.ThirdParty.Feedji {
	public class FeedjiDevis {
		public int					PractitionerId		{ get; set; }
		public int					PatientId			{ get; set; }
		public int					DevisId				{ get; set; }
		public EDevisKind			Kind				{ get; set; }
		public EFeedjiStatus		Status				{ get; set; }
		public string				ErrorMessage		{ get; set; }
		public DateTime 			CreatedAt_utc 		{ get; set; }
		public DateTime?			UpdatedAt_utc		{ get; set; }
		public Guid					MachineId			{ get; set; }
	}
}
