/*
 * Builds the view model for a dialog that shows a quote's date, title and list of propositions.
 * The factory fetches the quote with its extra info from the quote service and converts it through
 * one of the explicit operators below. It then sets OpenSettingsAfterCreation from the
 * practitioner's assistant settings. Each proposition is converted into a DevisPropExtraInfVM that
 * carries only its title and index. The window bound to this model closes through CancelCommand or
 * SaveCommand, which take the Window as parameter and set its DialogResult to false or true.
 */
using PeltaTro.EntitiesV3;
using Cyvelix.Presentation.Helpers;
using Cyvelix.WebApi.Client.Resources;
using Cyvelix.WebApi.Client.Services;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using PeltaTro.AssistantCCAM.Settings;
using PeltaTro.Devis;
using CommonServiceLocator;
using System;
using System.Windows;

namespace LordaLin.ViewModel
{

    public static class DevisExtraInfoDataContextFactory
    {
        /// <summary>
        ///     Créer les paramètres du Devis extra info pour Devis + benef extra info
        /// </summary>
        public static async System.Threading.Tasks.Task<DevisExtraInfoVM> CreateDevisInfoContext(int praticienIndex, int patientId, int numDevis)
        {
            // When the service finds no quote for this practitioner, patient and number, the
            // method returns null without calling the settings service.
            var req = await ServiceLocator.Current.GetInstance<IDevisService>()?.GetDevisPatientByKeyWithExtraInfoAsync(praticienIndex, patientId, numDevis);
            if (req != null)
            {
                var devisSettingsVM = (DevisExtraInfoVM)req;
                var parametresAdmin = await ServiceLocator.Current.GetInstance<IAssistantCCAMSettingsService>()?.GetAssistantCCAMPraticienSettingsAsync(praticienIndex);
                // When the practitioner has no settings record, the dialog opens after creation by
                // default.
                devisSettingsVM.OpenSettingsAfterCreation = parametresAdmin?.IsDevisExtraInfoSettingsToOpenAfterCreation ?? true;
                return devisSettingsVM;
            }
            else
                return null;
        }
    }

    public class DevisExtraInfoVM : ViewModelBase
    {
        public static explicit operator DevisExtraInfoVM(DevisV3WithExtraInfo extraInfDevis)
        {
            var result = new DevisExtraInfoVM();
            result.DateDevis = extraInfDevis.DateDevis;
            result.Title = extraInfDevis.Title;
            result.PropositionsInf = new ThreadSafeObservableCollection<DevisPropExtraInfVM>();
            // A null proposition list gives an empty PropositionsInf. Otherwise one entry is added
            // per item counted in Propositions, each read through the quote's own indexer at the
            // same position.
            if (extraInfDevis.Propositions != null)
            {
                for (int i = 0; i < extraInfDevis.Propositions.Count; i++)
                {
                    result.PropositionsInf.Add((DevisPropExtraInfVM)extraInfDevis[i]);
                }
            }
            return result;
        }

        public static explicit operator DevisExtraInfoVM(DevisInfo extraInfDevis)
        {
            var result = new DevisExtraInfoVM();
            // In this conversion the quote's CreatedAt becomes the displayed date.
            result.DateDevis = extraInfDevis.CreatedAt;
            result.Title = extraInfDevis.Title;
            result.PropositionsInf = new ThreadSafeObservableCollection<DevisPropExtraInfVM>();
            // Null PropositionsInfos gives an empty list; otherwise items are added in enumeration
            // order.
            if (extraInfDevis.PropositionsInfos != null)
                foreach (var prop in extraInfDevis.PropositionsInfos)
                {
                    result.PropositionsInf.Add((DevisPropExtraInfVM)prop);
                }
            return result;
        }

        public DateTime DateDevis { get; set; }
        public string Title { get; set; }
        public ThreadSafeObservableCollection<DevisPropExtraInfVM> PropositionsInf { get; set; }

        public bool OpenSettingsAfterCreation { get; set; }

        /// <summary>
        /// command d'annulation
        /// </summary>
        private RelayCommand<Window> _cancelCommand;
        
        public RelayCommand<Window> CancelCommand
        {
            get
            {
                // Created on first access and reused afterwards. The command expects the owning
                // Window as its parameter and reports a cancelled dialog.
                return this._cancelCommand ?? (this._cancelCommand = new RelayCommand<Window>(w =>
                {
                    w.DialogResult = false;
                    w.Close();
                }));
            }
        }

        /// <summary>
        /// command de sauvegarde
        /// </summary>
        private RelayCommand<Window> _saveCommand;

        public RelayCommand<Window> SaveCommand
        {
            get
            {
                // Same pattern as CancelCommand, but sets DialogResult to true so the caller can
                // tell a save from a cancel.
                return this._saveCommand ?? (this._saveCommand = new RelayCommand<Window>(w =>
                {
                    w.DialogResult = true;
                    w.Close();
                }));
            }
        }
    }
    
    public class DevisPropExtraInfVM : ViewModelBase
    {
        public static explicit operator DevisPropExtraInfVM(DevisPropositionInfo extraInfPropDevis)
        {
            var result = new DevisPropExtraInfVM();
            result.Title = extraInfPropDevis.Title;
            result.Index = extraInfPropDevis.indexProposition;
            return result;
        }

        public static explicit operator DevisPropExtraInfVM(DevisPropositionExtraInfo extraInfPropDevis)
        {
            var result = new DevisPropExtraInfVM();
            // A null title becomes an empty string here, while the DevisPropositionInfo conversion
            // above copies Title unchanged.
            result.Title = extraInfPropDevis.Title ?? "";
            result.Index = extraInfPropDevis.NumeroProposition;
            return result;
        }

        public string Title { get; set; }
        public int Index { get; set; }
    }
}
