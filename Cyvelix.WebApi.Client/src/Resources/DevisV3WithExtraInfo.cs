/*
 * Wraps a DevisV3 with its DevisInfo record and pairs each proposition with the extra info at the
 * same position.
 */
using PeltaTro.Devis;
using PeltaTro.EntitiesV3;
using System.Linq;

namespace Cyvelix.WebApi.Client.Resources
{
    public class DevisV3WithExtraInfo : DevisV3
    {
        private DevisInfo _devisExtraInfo;
        public string Title => _devisExtraInfo?.Title;

        public DevisV3WithExtraInfo(DevisV3 devis, DevisInfo devisExtraInfo)
        {
            _propositions = devis.Propositions;
            _devisExtraInfo = devisExtraInfo;
        }

        /// <summary>
        /// Hides the base indexer. It returns null past the last proposition; otherwise it returns
        /// a new wrapper on each call. Example: with 3 propositions and 2 infos, index 2 gives a
        /// wrapper whose Title is null.
        /// </summary>
        public new DevisPropositionExtraInfo this[int i]
        {
            get
            {
                if (Propositions.Count <= i) return null;
                
                // récupérer l'extra info correspondant
                DevisPropositionInfo propInfo = null;
                if (_devisExtraInfo != null 
                    && _devisExtraInfo.PropositionsInfos != null
                    && _devisExtraInfo.PropositionsInfos.Count > i)
                {
                    // ToList copies the collection on each access just to reach position i.
                    propInfo = _devisExtraInfo.PropositionsInfos.ToList()[i];
                }

                return new DevisPropositionExtraInfo(Propositions[i], propInfo);

            }
        }
    }
}
