/*
 * Plain record of a practitioner position, a day, a count and a euro amount.
 */
using System;

namespace PeltaTro.ThirdParty.Feedji {
	public class FeedjiDevisStatistics {
		public int		PractitionerPosition	{ get; set; }
		public DateTime	Day						{ get; set; }
		public int		Total					{ get; set; }
		public decimal	Amount_euros			{ get; set; }
	}
}
