using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PeltaTro.ElviMex.AMCPyx;

namespace BeldaZo.Manager.Managers.Abstract
{
    /// <summary>
    /// Fee ceilings, regroupings and organisations read from the PYX tables. Call InitAsync before
    /// reading any property.
    /// </summary>
    public interface ITablePyxVitalManager
    {
        /// <summary>
        /// Loads every table from the PYX files found under pathTablePyx.
        /// </summary>
        Task InitAsync(string pathTablePyx);
        /// <summary>
        /// Retourne l'ensemble des plafonds des codes CCAM stocké dans le fichier "PYX.PLA"
        /// </summary>
        /// <returns></returns>
        IEnumerable<CeilingCcamCode> ListePlafondCD2018 { get; }
        /// <summary>
        /// Retourne le plafond d'un code ccam selon le critère si le patient est CMU ou non et date
        /// </summary>
        /// <param name="ccamCode">Code Ccam</param>
        /// <param name="isCMU">Patient CMU</param>
        /// <param name="d">Date appliquée</param>
        /// <returns></returns>
        CeilingCcamCode GetCeilingByCcamCode(string ccamCode, bool isCMU = false, DateTime? d = null);

        /// <summary>
        /// Retourne l'ensemble des plafond d'un code ccam à toutes les dates (CMU/NON CMU)
        /// </summary>
        /// <param name="ccamCode"></param>
        /// <returns></returns>
        IEnumerable<CeilingCcamCode> GetCeilingsByCcamCode(string ccamCode);
        /// <summary>
        /// Retourne l'ensemble des plafonds
        /// </summary>
        /// <param name="d">date appliquée, ou bien la date du jour</param>
        /// <returns></returns>
        IEnumerable<CeilingCcamCode> GetCeilingsAsync(DateTime? d=null);
        /// <summary>
        /// Retourne la liste des RegroupementOpposable
        /// </summary>
        /// <returns></returns>
        IEnumerable<RegroupementOpposable> ListeRegroupementOpposable { get; }

        /// <summary>
        /// Retourne la liste des codes acte par regroupement - Table PyxRegCcam
        /// </summary>
        /// <returns></returns>
        IEnumerable<CodeCcamRegroupement> ListeCodeCcamRegroupement { get; }

        /// <summary>
        /// Retourne la liste des Organismes - Table PyxOrg
        /// </summary>
        /// <returns></returns>
        IEnumerable<OrganismeAMO> ListeOrganisme { get; }

        /// <summary>
        /// Retourne l'organisme à partir du numéro
        /// </summary>
        /// <param name="numero"></param>
        /// <returns></returns>
        OrganismeAMO FindOrganismeByNumero(string numero);

    }
}
