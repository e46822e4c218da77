using System.Collections.Generic;

namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Mapping du groupe B3000 en List<ClasseListeCodeCCAM>.
    /// Permet d'obtenir la liste des actes.
    /// </summary>
    public class G3000_Liste_Code_CCAM : GroupeBase
    {
        /// <summary>
        /// Nombre d'actes transmis ici
        /// </summary>
        [DataInGroupSV(0)]
        public int NombreActe { get; set; }

        /// <summary>
        /// Liste des codes CCAM attendu.
        /// </summary>
        [DataInGroupSV(1)]
        public List<string> ListeActeCCAM { get; set; }
    }
}
