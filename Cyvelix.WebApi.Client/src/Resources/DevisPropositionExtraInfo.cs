/*
 * Wraps a proposition and an optional extra-info record, copying the proposition's lines into the
 * base field and exposing the record's title, which is null when no record is given.
 */
using PeltaTro.Devis;
using PeltaTro.EntitiesV3;

namespace Cyvelix.WebApi.Client.Resources
{
    public class DevisPropositionExtraInfo: DevisPropositionV3
    {
        private DevisPropositionInfo _propositionInfo;
        public string Title => _propositionInfo?.Title;

        public DevisPropositionExtraInfo(DevisPropositionV3 devisProposition, DevisPropositionInfo extra)
        {
            _lignes = devisProposition.Lignes;
            _propositionInfo = extra;
        }

        public DevisPropositionExtraInfo(DevisPropositionV3 devisProposition)
        {
            _lignes = devisProposition.Lignes;
        }
    }
}
