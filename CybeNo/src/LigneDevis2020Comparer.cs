using System.Collections.Generic;

namespace CybeNo
{
    public class LigneDevis2020Comparer: IComparer<LordaLin.ViewModel.LigneDevis2020>
    {
        public int Compare(LordaLin.ViewModel.LigneDevis2020 x, LordaLin.ViewModel.LigneDevis2020 y)
        {
            // pour la mise en place ordonnée du devis, on va d'abord ordonner par groupee de traitement puis ensuite par position
            if (x.NumeroTraitement.Equals(y.NumeroTraitement))
                return x.ID.CompareTo(y.ID);
            else
                return x.NumeroTraitement.CompareTo(y.NumeroTraitement);
        }
    }
}
