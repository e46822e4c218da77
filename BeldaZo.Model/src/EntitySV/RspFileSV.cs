using PeltaTro.Noemie;
using System.Collections.Generic;
using System.Linq;
namespace PeltaTro.EntitySV
{
    /// <summary>
    /// Name can only be set inside this assembly; Header and EndOfFile stay null until assigned.
    /// </summary>
    public class RspFileSV
    {
        /// <summary>
        /// Le nom du fichier
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// Le header du fichier
        /// </summary>
        public L000_EnteteFichier Header { get; set; }

        /// <summary>
        /// La ligne de fin du fichier
        /// </summary>
        public L999_FinFichier EndOfFile { get; set; }


        /// <summary>
        /// Constructeur par défaut
        /// </summary>
        /// <param name="name"></param>
        public RspFileSV(string name)
        {
            Name = name;
        }


        /// <summary>
        /// Permet de récupérer toutes les lignes d'un type donné
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public List<T> GetLines<T>() where T : LineRSPBase
        {
            // Header must be assigned before this call, or it throws NullReferenceException. Only
            // lines under the header are searched, so EndOfFile counts only if it sits in that
            // tree. With no match the result is an empty list, never null.
            return Header.Descendants<LineRSPBase>().Where(node => node is T).Cast<T>().ToList();
        }

      
    }
}
