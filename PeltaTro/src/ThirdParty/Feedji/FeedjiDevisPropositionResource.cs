/*
 * Converts a DevisPropositionV3 into its proposition number and a list with one FeedjiDevisLine
 * per Lignes entry; the parameterless constructor leaves Lines null.
 */
namespace PeltaTro.ThirdParty.Feedji {
	using PeltaTro.EntitiesV3;
	using System.Collections.Generic;
	using System.Linq;

	public class FeedjiDevisPropositionResource {
		public FeedjiDevisPropositionResource() { }

		public FeedjiDevisPropositionResource(DevisPropositionV3 record) {
			this.PropositionId = record.NumeroProposition;
			this.Lines = record.Lignes.Select(x => new FeedjiDevisLine(x)).ToList();
		}

		public int						PropositionId		{ get; set; }
		public List<FeedjiDevisLine>	Lines				{ get; set; }
	}
}
