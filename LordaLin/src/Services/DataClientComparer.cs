/*
 * Sorts DataClientViewModel items so that null entries go last, then items with EstPayeur true,
 * then the rest by ascending IDDossier.
 */
using System;
using System.Collections.Generic;
using LordaLin.ViewModel;

namespace LordaLin.Services
{
    public class DataClientComparer : IComparer<DataClientViewModel>
    {
        public int Compare(DataClientViewModel x, DataClientViewModel y)
        {
            if (x == null) return 1;

            if (y == null) return -1;

            if (x.EstPayeur != y.EstPayeur) return x.EstPayeur ? -1 : 1;

            return x.IDDossier.CompareTo(y.IDDossier);
        }
    }
}
