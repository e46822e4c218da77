using System;
using System.Collections.Generic;
using System.Linq;

namespace BridgeToolLib.Methods
{
    /// <summary>
    /// Helpers for XAML bindings.
    /// </summary>
    public static class ListExtensions
    {
        // petit utilitaire pour le bindind xaml : indique si l'élément est le dernier de la liste
        public static bool IsLast<T>(this T elem, IEnumerable<T> source) where T : class
        {
            try
            {
                // Uses the index of the first equal item. An empty source gives -1 on both sides
                // and so returns true. Any exception, such as a null source, gives false.
                return source.ToList().IndexOf(elem) == source.Count() - 1 ? true : false;
            }
            catch { return false; }
        }
    }
}
