using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PeltaTro.Noemie
{    
    /// <summary>
    /// Base of every line type. It reads the 3-digit type and the 2-digit level, and gives
    /// fixed-width field helpers.
    /// </summary>
    public abstract class LineRSPBase : ILineRSPBase
    {
        protected EnumTypeLine _typeLine=EnumTypeLine.None;
        protected int _level;
        protected bool _isFill;
        public EnumTypeLine TypeLigne { get { if (!_isFill) FillStructure(); return _typeLine; } }
        public int Level { get { if (!_isFill) FillStructure(); return _level; } }

        protected virtual void FillStructure()
        {
            // A null or empty Datas fails here, on the first property access.
            if (string.IsNullOrEmpty(Datas))
                throw new Exception("Datas non renseigné");
            int pos = 0;
            // The type must be numeric. int.Parse throws otherwise.
            _typeLine = (EnumTypeLine)int.Parse(Datas.Substring(pos, 3));
            pos += 3;
            // The file header, L999 and None carry no level (the header has its emitter type at
            // offsets 3 and 4). Every other type must have two digits there.
            if (_typeLine != EnumTypeLine.None && _typeLine != EnumTypeLine.L000_EnteteFichier && _typeLine != EnumTypeLine.L999_FinFichier)
                _level = int.Parse(Datas.Substring(pos, 2));
            else
                _level = 0;
            // Set before subclasses read their fields, so a derived parse failure is never
            // retried.
            _isFill = true;
        }
        /// <summary>
        /// On renseigne la chaine de caractére du noemie à mapper
        /// </summary>
        public string Datas { get; set; }
        /// <summary>
        /// On a la possibilité de renseigner le parent
        /// </summary>
        public PeltaTro.EntitySV.RspFileSV Rsp { get; set; }
        /// <summary>
        /// Liste des enfants
        /// </summary>
        public List<ILineRSPBase> Children { get; set; }
        /// <summary>
        /// Si cette ligne détermine une tolérance: ex L990
        /// elle contient alors une référence vers la ligne qui la ratache. 
        /// </summary>
        public LineRSPBase ControlLine { get; set; }
        /// <summary>
        /// parse alphanumérique
        /// </summary>
        /// <param name="pos">position commence à zero</param>
        /// <param name="size">la longueur à prendre</param>
        /// <returns>DateTime?</returns>
        public DateTime? GetDate(int pos, int size)
        {
            // Size should be 6. Any other length gives MinValue.
            string cpt = GetString(pos, size);
            if (string.IsNullOrEmpty(cpt) || cpt.Length != 6 || cpt == "000000")
                return DateTime.MinValue;
            try
            {
                // A month of "19" is rewritten to January: "151999" becomes 15/01/99. Two-digit
                // years follow the culture's century window.
                if (cpt.Substring(2, 2) == "19")
                    cpt = cpt.Substring(0, 2) + "01" + cpt.Substring(4, 2); // on fixe le mois à Janvier
                return DateTime.ParseExact(cpt, "ddMMyy", CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                // Any invalid date, such as "310299", becomes MinValue rather than an exception.
                return DateTime.MinValue;
            }
        }
        /// <summary>
        /// parse alphanumérique
        /// </summary>
        /// <param name="pos">position commence à zero</param>
        /// <param name="size">la longueur à prendre</param>
        /// <returns>string</returns>
        public string GetString(int pos, int size)
        {
            // Throws when Datas is shorter than pos + size, whatever the declared line size.
            return Datas.Substring(pos, size).Trim();
        }
        /// <summary>
        /// parse numérique
        /// </summary>
        /// <param name="pos">position commence à zero</param>
        /// <param name="size">la longueur à prendre</param>
        /// <returns>int</returns>
        public int GetInteger(int pos, int size)
        {
            // Throws on blanks or non-digits. A leading sign is accepted by int.Parse.
            return int.Parse(Datas.Substring(pos, size).Trim());
        }
        /// <summary>
        /// retourne un montant
        /// </summary>
        /// <param name="pos">position commence à zero</param>
        /// <param name="size">la longueur à prendre</param>
        /// <param name="precision">nombre de chiffre après la virgule</param>
        /// <returns>decimal?</returns>
        public decimal? GetDecimal(int pos, int size, int precision)
        {
            try
            {
                // Scales the integer: size 8, precision 2, "00001250" gives 12.50. Any parse
                // failure falls through and returns 0.
                return (decimal)long.Parse(Datas.Substring(pos, size).Trim()) / (decimal)Math.Pow(10, precision);
            }
            catch(Exception)
            {
            }
            return new decimal();
        }
        /// <summary>
        /// Retourne la liste des descendants d'un type donnée
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public List<T> GetLines<T>() where T : LineRSPBase
        {
            // Includes this line itself when it is of type T.
            return this.Descendants().Where(node => node is T).Cast<T>().ToList();
        }
    }
    public static class LineRSPBaseExtension
    {
        /// <summary>
        /// Retourne la liste aplatie des descendants d'un noeud
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="root"></param>
        /// <returns></returns>
        public static IEnumerable<T> Descendants<T>(this T root) where T : ILineRSPBase
        {
            // Depth-first with an explicit stack: the root first, then its children in reverse
            // list order.
            var nodes = new Stack<T>(new[] { root });
            while (nodes.Any())
            {
                T node = nodes.Pop();
                yield return node;
                if (node.Children != null)
                    foreach (var n in node.Children)
                    {
                        // Throws InvalidCastException if a child is not a T.
                        var child = (T)(object)n;
                        nodes.Push(child);
                    }
            }
        }
    }
}
