/*
 * Contract for a family group built from client view models, where members and a principal are
 * registered.
 */
using System.Collections.Generic;
using LordaLin.ViewModel;


namespace LordaLin.Services
{
    public interface IFamillePayeurService
    {
        /// <summary>
        /// Family ids and payer details are read back, and payer changes carry an index and dossier
        /// id.
        /// </summary>
        List<int> GetFamilyIds();

        DataClientViewModel GetPayeurInfos();

        void RegisterFamilyMember(DataClientViewModel beneficiaire);

        void SetPrincipal(DataClientViewModel assure);

        event PayeurSelectionEventHandler OnPayeurSelectionChanged;
    }

    public delegate void PayeurSelectionEventHandler(int ComparerIndex, int DossierId);
}
