using System;
using System.Collections.Generic;

/// <summary>
/// Ces classes sont les classes utilises par le repository des Devis. Ce ne sont pas les model a utiliser en general, 
/// pour cela voir la classe Devis.
/// </summary>
namespace CaldelixNetModel.EntitiesV3
{
    /// <summary>
    /// Les Propositions possèdes des numeros qui sont verouillé dans les premiere, parce que les devis sont separé en 3 morceaux
    /// a cause des indirections imposé par Btrieve, on ne les met pas dans la 3eme, le but de cette classe est de gere cela.
    /// </summary>
    public class DevisPropositionV3
    {
        /// <summary>
        /// Key values come from the first line; the other lines are expected to carry the same
        /// numbers.
        /// </summary>
        public short NumeroCabinet
        {
            get
            {
                // An empty proposition reports 0 instead of throwing on the missing first line.
                if (isEmpty())
                    return 0;

                return _lignes[0].Devis1.NumeroCabinet;
            }
        }

        public uint NumeroClient
        {
            get
            {
                if (isEmpty())
                    return 0;

                return _lignes[0].Devis1.NumeroClient;
            }
        }

        public short NumeroDevis
        {
            get
            {
                if (isEmpty())
                    return 0;

                return _lignes[0].Devis1.NumeroDevis;
            }
        }

        public DateTime DateDevis
        {
            get
            {
                // An empty proposition reports default(DateTime).
                if (isEmpty())
                    return default(DateTime);

                return _lignes[0].Devis1.DateDevis;
            }
        }

        public short NumeroProposition
        {
            get
            {
                if (isEmpty())
                    return 0;

                return _lignes[0].Devis1.NumeroProposition;
            }
        }

        /// <summary>
        /// Returns the live list, so lines are added through this property and change the values
        /// read above.
        /// </summary>
        public List<DevisLigneV3> Lignes
        {
            get
            {
                return _lignes;
            }
        }

        /// <summary>
        /// Initialised here and never reassigned, so the null test in isEmpty only guards against
        /// that changing.
        /// </summary>
        private List<DevisLigneV3> _lignes = new List<DevisLigneV3>();

        /// <summary>
        /// True when there is no line to read the key values from.
        /// </summary>
        private bool isEmpty()
        {
            if (_lignes == null || _lignes.Count == 0)
                return true;
            return false;
        }
    }
}
