/*
 * Groups the quote lines of one proposition and exposes that proposition's keys, taken from the
 * first line's Devis1 part. With no lines, the keys fall back to zero or DateTime.MinValue.
 */
using System;
using System.Collections.Generic;

namespace PeltaTro.EntitiesV3
{
    public class DevisPropositionV3
    {
        protected List<DevisLigneV3> _lignes = new List<DevisLigneV3>();
        /// <summary>
        /// Only Lignes[0] is consulted, so every line is expected to share these keys. An empty
        /// list yields 0 (or DateTime.MinValue for the date) rather than throwing.
        /// </summary>
        public short NumeroCabinet { get { return isEmpty() ? (short)0 : _lignes[0].Devis1.NumeroCabinet; } }
        public uint NumeroClient { get { return isEmpty() ? 0 : _lignes[0].Devis1.NumeroClient; } }
        public short NumeroDevis { get { return isEmpty() ? (short)0 : _lignes[0].Devis1.NumeroDevis; } }
        public DateTime DateDevis { get { return isEmpty() ? DateTime.MinValue : _lignes[0].Devis1.DateDevis; } }
        public short NumeroProposition { get { return isEmpty() ? (short)0 : _lignes[0].Devis1.NumeroProposition; } }
        public List<DevisLigneV3> Lignes { get { return _lignes; } }
        /// <summary>
        /// Treats a null list the same as an empty one. _lignes is protected, so a subclass could
        /// set it to null.
        /// </summary>
        private bool isEmpty()
        {
            return _lignes == null || _lignes.Count == 0 ? true : false;
        }
    }
}
