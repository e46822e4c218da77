/*
 * Holds one RSP file's name with its header and end-of-file lines, and finds lines of a given type
 * among the header's descendants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaTro.Noemie;
namespace PeltaTro.EntitySV
{
    /// <summary>
    /// RSP file
    /// </summary>
    public class RspFileSV
    {
        /// <summary>
        /// Name of RSP File
        /// </summary>
        public String Name { get; internal set; }

        public L000_EnteteFichier Header { get; set; }
        public L999_FinFichier EndOfFile { get; set; }

        public RspFileSV(String name)
        {
            Name = name;
        }

        public List<T> GetLines<T>() where T : LineRSPBase
        {
           // Keeps only the descendants of Header that are of type T, in the order Descendants
           // returns them; EndOfFile is never searched directly.
           return Header.Descendants<LineRSPBase>().Where(node => node is T).Cast<T>().ToList();
        }
    }
}
