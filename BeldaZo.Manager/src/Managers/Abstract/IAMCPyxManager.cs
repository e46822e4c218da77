using System.Collections.Generic;
using System.Threading.Tasks;
using PeltaTro.ElviMex.AMCPyx;

namespace BeldaZo.Manager.Managers.Abstract
{
    /// <summary>
    /// Mutual insurer tables loaded from the PYX files. Call InitAsync first, because the list
    /// properties are filled from those files.
    /// </summary>
    public interface IAMCPyxManager
    {
        /// <summary>
        /// ListeTableConvention est une liste des conventions issue du fichier PYX.ACQ .
        /// </summary>
        IEnumerable<Convention> ListeTableConvention { get; }
        /// <summary>
        /// ListeTableRegroupement est une liste des regroupements issue du fichier PYX.REG .
        /// </summary>
        IEnumerable<Regroupement> ListeTableRegroupement { get; }
        /// <summary>
        /// ListeAllTables est une liste de l'ensemble des tables issue du fichier Pyx.Acq.
        /// </summary>
        IEnumerable<IMutuelle> ListeAllTables { get; }

        /// <summary>
        /// pathTablePyx is the folder that holds the PYX table files.
        /// </summary>
        Task InitAsync(string pathTablePyx);

        /// <summary>
        /// FindMutuelle retourne un Objet assurance ou convention ou bien regroupement à partit d'un prédicat
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        IEnumerable<IMutuelle> FindMutuelle(string filter);
        /// <summary>
        /// Matches on the number as a string. By contrast, FindMutuelleByValue matches on a numeric
        /// prefix: 750 finds 75084.
        /// </summary>
        IEnumerable<IMutuelle> FindMutuelleByNumero(string numero);
        /// <summary>
        /// FindMutuelleByValue me permet de rechercher une valeur numero commençant  par par le parametre "numero"
        /// Par exemple 
        /// 750 ou 75084
        /// </summary>
        /// <param name="numero"></param>
        /// <returns></returns>
        IEnumerable<IMutuelle> FindMutuelleByValue(int numero);
    }
}
