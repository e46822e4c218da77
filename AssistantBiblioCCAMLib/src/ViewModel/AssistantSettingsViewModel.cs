/*
 * Exposes the CCAM assistant's per-machine settings as bindable properties. The constructor blocks
 * until the settings for this machine's identifier are fetched. When none come back, it falls back
 * to new defaults carrying that identifier. Each setter writes into the shared settings object,
 * starts an asynchronous save of the whole object without awaiting it, then raises the change
 * notification.
 */
using System.Linq.Expressions;
using AssistantBiblioCCAMLib.Datas;
using GalaSoft.MvvmLight;
using CalbeVo.Diagnostic;
using CalbeVo.Helpers;
using CalbeVo.Security;
using PeltaTro.AssistantCCAM.Settings;
using CommonServiceLocator;
using SchemaDentaireVectoriel.ViewModel;
using GalaSoft.MvvmLight.Messaging;

namespace AssistantBiblioCCAMLib.ViewModel
{
	public class AssistantSettingsViewModel : ViewModelBase, IAssistantSettingsAccessService
	{
		/// <summary>
		/// A single settings object, changed by every setter and sent whole on each save.
		/// </summary>
		AssistantCCAMSettings _settings;
		IDataAccess _dataAccess;

		public AssistantSettingsViewModel(ILogManager logger, IDataAccess dataAccess)
		{
			_dataAccess = dataAccess;

			_settings = SyncAsyncHelper.RunSync(() =>
			{
				return _dataAccess?.GetAssistantCCAMSettingsAsync(FingerPrint.MachineId);
			});
			if (_settings == null)
				_settings = new AssistantCCAMSettings { MachineId = FingerPrint.MachineId };
		}

		#region IAssistantSettingsAccessService
		public bool ConserveSelectionDents
		{
			get
			{
				return _settings.ConserveSelectionDents;
			}
			set
			{
				// No equality check: setting the same value still saves and notifies.
				_settings.ConserveSelectionDents = value;
				_dataAccess.SaveAssistantCCAMSettingsAsync(_settings);
				RaisePropertyChanged(() => ConserveSelectionDents);
			}
		}

		public bool AjoutDemultiplicateActe
		{
			get
			{
				return _settings.AjoutMultipleActeUnitaire;
			}
			set
			{
				// Backed by AjoutMultipleActeUnitaire, whose name differs from this property's.
				_settings.AjoutMultipleActeUnitaire = value;
				_dataAccess.SaveAssistantCCAMSettingsAsync(_settings);
				RaisePropertyChanged(() => AjoutDemultiplicateActe);
			}
		}

		public bool SelectionDentsCumulative
		{
			get
			{
				return _settings.SelectionDentsCumulative;
			}
			set
			{
				_settings.SelectionDentsCumulative = value;

				// Notifie et applique le changement dans le schéma dentaire
				_dataAccess.SaveAssistantCCAMSettingsAsync(_settings);
				// Also tells the dental chart to switch cumulative selection to the new value,
				// before the notification below.
				Messenger.Default.Send(
					new SchemaDMessageArgs(SchemaDMessengerAction.ToggleSelectionCumulative)
				{
					ActionValue = value
				});
				RaisePropertyChanged(() => SelectionDentsCumulative);
			}
		}

		public bool InsertionAutomatique
		{
			get
			{
				return _settings.InsertionAutomatique;
			}
			set
			{
				_settings.InsertionAutomatique = value;
				_dataAccess.SaveAssistantCCAMSettingsAsync(_settings);
				RaisePropertyChanged(() => InsertionAutomatique);
			}
		}
		#endregion
	}
}
