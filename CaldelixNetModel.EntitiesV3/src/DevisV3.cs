using System;
using System.Collections.Generic;

/// <summary>
/// Ces classes sont les classes utilises par le repository des Devis. Ce ne sont pas les model a utiliser en general, 
/// pour cela voir la classe Devis.
/// </summary>
namespace CaldelixNetModel.EntitiesV3
{
    /// <summary>
    /// C'est un devis complet, il possèdes plusieurs propositions.
    /// On verrouille les numéros dans les devis pour le propager dans les arborescence en interne.
    /// </summary>
    public class DevisV3
    {
        /// <summary>
        /// Reads from the first line of the first proposition, so the key values rely on that line
        /// being present and representative.
        /// </summary>
        public short NumeroCabinet
        {
            get
            {
                // Returns 0 when there is no proposition or the first one has no lines, instead of
                // throwing.
                if (isEmpty())
                    return 0;

                var prop = _propositions[0];
                var ligne = prop.Lignes[0];
                return ligne.Devis1.NumeroCabinet;
            }
        }

        public uint NumeroClient
        {
            get
            {
                if (isEmpty())
                    return 0;

                var prop = _propositions[0];
                var ligne = prop.Lignes[0];
                return ligne.Devis1.NumeroClient;
            }
        }

        public short NumeroDevis
        {
            get
            {
                if (isEmpty())
                    return 0;

                var prop = _propositions[0];
                var ligne = prop.Lignes[0];
                return ligne.Devis1.NumeroDevis;
            }
        }

        public DateTime DateDevis
        {
            get
            {
                // Same emptiness rule gives default(DateTime).
                if (isEmpty())
                    return default(DateTime);

                var prop = _propositions[0];
                var ligne = prop.Lignes[0];
                return ligne.Devis1.DateDevis;
            }
        }

        /// <summary>
        /// Returns the live list; propositions added here become the source of the values above.
        /// </summary>
        public List<DevisPropositionV3> Propositions
        {
            get
            {
                return _propositions;
            }
        }

        private List<DevisPropositionV3> _propositions = new List<DevisPropositionV3>();

        /// <summary>
        /// Checks only the first proposition: later ones may be empty without affecting the result.
        /// </summary>
        private bool isEmpty()
        {
            if (_propositions == null || _propositions.Count == 0)
                return true;
            // A first proposition with no lines counts as empty even if later propositions have
            // lines.
            if (_propositions[0].Lignes == null || _propositions[0].Lignes.Count == 0)
                return true;
            return false;
        }
    }
}
