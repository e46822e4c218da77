using System.Collections.Generic;

namespace LordaLin.ViewModel
{
    public class BaseCCAMComparer : IComparer<BaseCCAM>
    {
        /// <summary>
        /// Orders by cost category ascending, then by material descending; neither argument may be
        /// null.
        /// </summary>
        public int Compare(BaseCCAM x, BaseCCAM y)
        {
            //tri sur le panier en premier lieu
            if (x.Panier < y.Panier)
                return -1;
            else if(x.Panier > y.Panier)
                return 1;

            //second tri sur le materiau
            if (x.Materiau < y.Materiau)
                return 1;
            else if (x.Materiau > y.Materiau)
                return -1;
            
            //memes paniers, materiau => derniere instance
            return 0; 
        }
    }
}
