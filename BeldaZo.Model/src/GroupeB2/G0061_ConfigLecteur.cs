using System;

namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Configuration et identification du lecteur
    /// </summary>
    public class G0061_ConfigLecteur : GroupeBase
    {
        /// <summary>
        /// Marque du lecteur
        /// </summary>
        [DataInGroupSV(0)]
        public string Marque { get; set; }
        /// <summary>
        /// Type du lecteur
        /// </summary>
        [DataInGroupSV(1)]
        public string Type { get; set; }
        /// <summary>
        /// Numéro de série du lecteur
        /// </summary>
        [DataInGroupSV(2)]
        public string NumeroSerie { get; set; }
        /// <summary>
        /// Operating system du lecteur lecteur
        /// </summary>
        [DataInGroupSV(3)]
        public string OperatinSystem { get; set; }
        /// <summary>
        /// Nombre de logiciels installés sur le lecteur
        /// </summary>
        [DataInGroupSV(4)]
        public int NombreLogiciel { get; set; }
    }
}
