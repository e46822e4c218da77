/*
 * Groups the propositions of one quote and exposes the quote's keys, read from the first line of
 * the first proposition. When either level is empty, the keys fall back to zero or
 * DateTime.MinValue.
 */
using System;
using System.Collections.Generic;

namespace PeltaTro.EntitiesV3
{
    public class DevisV3
    {
        protected List<DevisPropositionV3> _propositions = new List<DevisPropositionV3>();
        /// <summary>
        /// The path is _propositions[0].Lignes[0].Devis1. For example, with one proposition holding
        /// zero lines, isEmpty returns true and NumeroCabinet is 0 instead of an index error.
        /// </summary>
        public short NumeroCabinet { get { return isEmpty() ? (short)0 : _propositions[0].Lignes[0].Devis1.NumeroCabinet; } }
        public uint NumeroClient { get { return isEmpty() ? 0 : _propositions[0].Lignes[0].Devis1.NumeroClient; } }
        public short NumeroDevis { get { return isEmpty() ? (short)0 : _propositions[0].Lignes[0].Devis1.NumeroDevis; } }
        public DateTime DateDevis { get { return isEmpty() ? DateTime.MinValue : _propositions[0].Lignes[0].Devis1.DateDevis; } }
        public List<DevisPropositionV3> Propositions { get { return _propositions; } }
        private bool isEmpty()
        {
            // The first check guards _propositions[0], and the second guards Lignes[0]. Only the
            // first proposition is examined, so later propositions never affect these keys.
            if (_propositions == null || _propositions.Count == 0) return true;
            return _propositions[0].Lignes == null || _propositions[0].Lignes.Count == 0 ? true : false;
        }
    }
}
