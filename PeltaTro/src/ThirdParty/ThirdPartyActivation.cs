/*
 * Holds one third-party application's activation: an optional local-time period, the last change
 * time in UTC, a practitioner position and a JSON authentication container. CallerComputerId is
 * NotMapped, so it is left out of persistence and starts as Guid.Empty.
 */
namespace PeltaTro.ThirdParty {
	using System;

	public class ThirdPartyActivation {
		public int						ThirdPartyActivationId					{ get; set; }

		public EThirdPartyApplication	Application								{ get; set; }

		public DateTime?				ActivationPeriodFrom_locale				{ get; set; }
		public DateTime?				ActivationPeriodTo_locale				{ get; set; }

		public DateTime?				LastChangedAt_utc						{ get; set; }

		public int?						PractitionerPosition					{ get; set; }

		public string					AuthenticationJsonContainer				{ get; set; }

		[System.ComponentModel.DataAnnotations.Schema.NotMapped]
		public System.Guid				CallerComputerId						{ get; set; } = Guid.Empty;

	}
}
