/*
 * Code-behind for a Telerik grid of FseVM invoices. It builds the grid's filters from the filter
 * controls, and the bFilter flag mutes that rebuild while the reset button clears them. It answers
 * two MVVM Light messages sent on the invoice token: one opens the forcing dialog and replies
 * through the message, the other shows an error. Double-clicking a row toggles its details.
 * Context menus let the user cancel a reconciliation, using the shared menu item list, or hide a
 * paper sheet; both hand the row's item to a MainViewModel command.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using JCFrameworkUILib.MessageBox;
using SuiviTPLib.Helpers;
using SuiviTPLib.Models;
using SuiviTPLib.ViewModel;
using SuiviTPLib.Windows;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace SuiviTPLib.UserControls {
	/// <summary>
	/// Logique d'interaction pour ucSuiviFacture.xaml
	/// </summary>
	public partial class ucSuiviFacture : UserControl {

		#region Private Members

		/// <summary>
		/// Shared menu items: GridContextMenu_Opened assigns this list to the menu, and
		/// GridContextMenu_ItemClick identifies the action by the "CANCEL" tag.
		/// </summary>
		private ObservableCollection<RadMenuItem> RowRapprochementContextMenuItems = new ObservableCollection<RadMenuItem>() {
			new RadMenuItem() {Header = "Annuler le rapprochement", Tag = "CANCEL"},
		};

		/// <summary>
		/// While false, Filter returns at once; btnRazFilter_Click lowers it so the change events
		/// raised by resetting each control do not rebuild the filters.
		/// </summary>
		private bool bFilter = true;

		#endregion


		public ucSuiviFacture() {
			this.InitializeComponent();

			numeroFacture.Value = null;

			// The same reduced status list feeds both the filter combo and the grid's status
			// column; Tous stays in it so the combo can mean "all statuses".
			var listeStatut = Enum.GetValues(typeof(EnumStatutFSE))
				.Cast<EnumStatutFSE>()
				.Where(x => x != EnumStatutFSE.Differe && x != EnumStatutFSE.Annule && x!= EnumStatutFSE.EnAttenteRSP && x != EnumStatutFSE.None)
				.ToList();


			statutCombo.ItemsSource = listeStatut;
			// With Tous selected, Filter adds no status descriptor.
			statutCombo.SelectedValue = EnumStatutFSE.Tous;

			(this.listeFseGridView.Columns["StatutFSE"] as GridViewComboBoxColumn).ItemsSource = listeStatut;

			// The reply defaults to OK and is only Yes when the dialog is confirmed; any other
			// notification on this message type is answered OK without a dialog.
			Messenger.Default.Register<ForcageComptabiliteMessage<JCMessageBoxResult>>(this, MainViewModel.SUIVITP_FACTURE_TOKEN, x => {
				var result = JCMessageBoxResult.OK;
				if (x.Notification == MvvmMessengerHelper.FORCAGE_COMPTABILITE) {
					ForcagePaiementWindow window = new ForcagePaiementWindow() {
						Owner = Window.GetWindow(this),
					};
					// Amounts are prefilled with what is still owed: expected AMO 100 and paid 30
					// gives 70; a missing part counts as 0 paid, so it gives the full 100.
					var vm = new ForcageComptaViewModel() {
						DateForcage = DateTime.Now.Date,
						TextAMO = $"Forcer la part AMO (attendu {x.FeuilleaForcee.MontantAMOAttendu:C}): ",
						TextAMC = $"Forcer la part AMC (attendu {x.FeuilleaForcee.MontantAMCAttendu:C}): ",
						IsPartAMO = x.FeuilleaForcee.PartAMO != null,
						IsPartAMC = x.FeuilleaForcee.PartAMC != null,
						MontantAMOForce = x.FeuilleaForcee.MontantAMOAttendu - (x.FeuilleaForcee.PartAMO?.MontantPaye ?? 0),
						MontantAMCForce = x.FeuilleaForcee.MontantAMCAttendu - (x.FeuilleaForcee.PartAMC?.MontantPaye ?? 0)
					};
					window.DataContext = vm;

					if (window.ShowDialog() == true) {
						x.FeuilleaForcee.DateForcageEncaisse = vm.DateForcage;
						// Only a part that exists on the sheet gets a forced amount, so the other
						// part's value is left untouched.
						if (vm.IsPartAMO) {
							x.FeuilleaForcee.MontantAMOForceEncaisse = vm.MontantAMOForce;
						}
						if (vm.IsPartAMC) {
							x.FeuilleaForcee.MontantAMCForceEncaisse = vm.MontantAMCForce;
						}

						result = JCMessageBoxResult.Yes;
					}
				}
				// Reached on every path, so the sender always receives a result.
				x.Execute(result);
				return;
			});

			Messenger.Default.Register<SuiviTPErrorMessage>(this, MainViewModel.SUIVITP_FACTURE_TOKEN, x => {
				if (x.Notification == MvvmMessengerHelper.SUIVITP_ERROR_MESSAGE) {
					JCMessageBox.Show(Window.GetWindow(this), x.ErrorMessage, MainViewModel.TITLE_WINDOW,
						JCMessageBoxButtons.OK, JCMessageBoxImage.Warning);
				}
				return;
			});
		}


		/// <summary>
		/// Clears and rebuilds every descriptor from the current control values, so a control left
		/// empty simply contributes no filter.
		/// </summary>
		private void Filter() {
			if (bFilter == false)
				return;

			listeFseGridView.FilterDescriptors.Clear();

			// Zero is treated like empty; the number is matched as text, so 12 matches 1203 and
			// 312.
			if (numeroFacture.Value != null && numeroFacture.Value != 0) {
				var facture = new FilterDescriptor() {
					Member = nameof(FseVM.NumeroString),
					Operator = FilterOperator.Contains,
					Value = numeroFacture.Value.ToString()
				};

				listeFseGridView.FilterDescriptors.Add(facture);
			}

			// Both date bounds are inclusive; a start after the end leaves no rows.
			if (dateFactureDebut.SelectedDate.HasValue) {
				var dateDebut = new FilterDescriptor() {
					Member = nameof(FseVM.DateFacture),
					Operator = FilterOperator.IsGreaterThanOrEqualTo,
					Value = dateFactureDebut.SelectedDate.Value
				};

				listeFseGridView.FilterDescriptors.Add(dateDebut);
			}

			if (dateFactureFin.SelectedDate.HasValue) {
				var dateDebut = new FilterDescriptor() {
					Member = nameof(FseVM.DateFacture),
					Operator = FilterOperator.IsLessThanOrEqualTo,
					Value = dateFactureFin.SelectedDate.Value
				};

				listeFseGridView.FilterDescriptors.Add(dateDebut);
			}

			// The patient text matches if it is found in either the last name or the first name.
			if (string.IsNullOrEmpty(patient.Value) == false) {
				var patientDescriptor = new CompositeFilterDescriptor();
				patientDescriptor.LogicalOperator = FilterCompositionLogicalOperator.Or;
				patientDescriptor.FilterDescriptors = new FilterDescriptorCollection {
					new FilterDescriptor() {
						Member = nameof(FseVM.NomBeneficiaire),
						Operator = FilterOperator.Contains,
						Value = patient.Value
					},
					new FilterDescriptor() {
						Member = nameof(FseVM.PrenomBeneficiaire),
						Operator = FilterOperator.Contains,
						Value = patient.Value
					},
				};

				listeFseGridView.FilterDescriptors.Add(patientDescriptor);
			}

			// A null selection or Tous adds no status filter.
			if (statutCombo.SelectedValue != null && (EnumStatutFSE)statutCombo.SelectedValue != EnumStatutFSE.Tous) {
				var statuFactureVal = new FilterDescriptor() {
					Member = nameof(FseVM.StatutFSE),
					Operator = FilterOperator.IsEqualTo,
					Value = (EnumStatutFSE)statutCombo.SelectedValue
				};

				listeFseGridView.FilterDescriptors.Add(statuFactureVal);
			}

			// Matching either OrganismeAMO or OrganismeAMOSansEspace is enough to keep a row.
			if (string.IsNullOrEmpty(organismeAMO.Value) == false) {
				var orgaFilter = new CompositeFilterDescriptor();
				orgaFilter.LogicalOperator = FilterCompositionLogicalOperator.Or;
				orgaFilter.FilterDescriptors = new FilterDescriptorCollection {
					new FilterDescriptor() {
						Member = nameof(FseVM.OrganismeAMO),
						Operator = FilterOperator.Contains,
						Value = organismeAMO.Value
					},
					new FilterDescriptor() {
						Member = nameof(FseVM.OrganismeAMOSansEspace),
						Operator = FilterOperator.Contains,
						Value = organismeAMO.Value
					}
				};

				listeFseGridView.FilterDescriptors.Add(orgaFilter);
			}

			if (string.IsNullOrEmpty(organismeAMC.Value) == false) {
				var orgaFilter = new FilterDescriptor() {
					Member = nameof(FseVM.OrganismeAMC),
					Operator = FilterOperator.Contains,
					Value = organismeAMC.Value
				};

				this.listeFseGridView.FilterDescriptors.Add(orgaFilter);
			}
		}

		/// <summary>
		/// Both filter events funnel into Filter, which checks bFilter itself.
		/// </summary>
		private void Filtre_ValueChanged(object sender, Telerik.Windows.RadRoutedEventArgs e) {
			Filter();
		}

		private void Filtre_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			Filter();
		}

		private void ListeFseGridView_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
			// No row is found if nothing is selected or the selected item has no generated
			// container; the click then does nothing.
			GridViewRow row = this.listeFseGridView.ItemContainerGenerator.ContainerFromItem(this.listeFseGridView.SelectedItem) as GridViewRow;
			if (row != null) {
				// Close all
				this.listeFseGridView.ChildrenOfType<GridViewRow>().Where(x => x != row && x.DetailsVisibility == Visibility.Visible).All(x => {
					x.DetailsVisibility = Visibility.Collapsed;
					return true;
				});

				if (row.DetailsVisibility == Visibility.Visible) {
					row.DetailsVisibility = Visibility.Collapsed;
				} else {
					row.DetailsVisibility = Visibility.Visible;
				}
			}
		}

		/// <summary>
		/// Filters are cleared directly, then each control is reset with bFilter off; Filter is not
		/// called afterwards, so the grid stays unfiltered until a control changes.
		/// </summary>
		private void btnRazFilter_Click(object sender, RoutedEventArgs e) {
			bFilter = false;
			this.listeFseGridView.FilterDescriptors.Clear();
			numeroFacture.Value = null;
			dateFactureDebut.SelectedDate = null;
			dateFactureFin.SelectedDate = null;
			organismeAMO.Value = null;
			organismeAMC.Value = null;
			statutCombo.SelectedValue = EnumStatutFSE.Tous;
			patient.Value = null;
			bFilter = true;
		}

		private void InitializeRowRapprochementContextMenuItems() {
			this.RowRapprochementContextMenuItems = new ObservableCollection<RadMenuItem> {
				new RadMenuItem { Header = "Annuler le rapprochement" }};
		}

		/// <summary>
		/// Marking the event handled keeps the menu closed, so it only opens on a row whose
		/// Facture102 is reconciled.
		/// </summary>
		private void GridContextMenu_Opening(object sender, RadRoutedEventArgs e) {
			var contextMenu = sender as RadContextMenu;

			if (contextMenu != null) {
				var row = contextMenu.GetClickedElement<GridViewRow>();

				if (row != null) {
					var gridView = row.ParentOfType<RadGridView>();

					var viewModel = row.DataContext as VirementFactureVM;
					e.Handled = !viewModel.Facture102.IsFactureRapproche;
				}
			}
		}

		private void GridContextMenu_Opened(object sender, RoutedEventArgs e) {
			var contextMenu = sender as RadContextMenu;

			if (contextMenu != null) {
				var row = contextMenu.GetClickedElement<GridViewRow>();

				if (row != null) {
					RadGridView gridView = row.ParentOfType<RadGridView>();
					// Selecting the clicked row makes the grid selection match the row the menu
					// acts on.
					gridView.SelectedItem = row.DataContext;

					foreach (RadMenuItem item in this.RowRapprochementContextMenuItems) {

						item.IsEnabled = true;
					}

					// Re-enables and reassigns the shared item list each time the menu opens.
					contextMenu.ItemsSource = this.RowRapprochementContextMenuItems;
				}
			}
		}

		private void GridContextMenu_ItemClick(object sender, RadRoutedEventArgs e) {
			var menuItem = e.OriginalSource as RadMenuItem;
			// The action is chosen by tag; only "CANCEL" leads to the dissociate command.
			if (menuItem.Tag.ToString().Equals("CANCEL")) {
				var radContextMenu = menuItem.ParentOfType<RadContextMenu>();
				if (radContextMenu != null) {
					var row = radContextMenu.GetClickedElement<GridViewRow>();
					if (row != null) {
						var virement = row.DataContext as VirementFactureVM;
						(this.listeFseGridView.DataContext as MainViewModel)?.DissociateCommand?.Execute(virement);
					}
				}
			}
		}

		private void MenuHide_Click(object sender, RadRoutedEventArgs e) {
			GridViewRow row = null;

			// The clicked row is looked up before the confirmation dialog opens.
			var radContextMenu = (e.OriginalSource as RadMenuItem).ParentOfType<RadContextMenu>();
			if (radContextMenu != null) {
				row = radContextMenu.GetClickedElement<GridViewRow>();
			}

			if (JCMessageBox.Show(Window.GetWindow(this), 
				$"Confirmer-vous la suppression définitive de cette feuille papier du suivi de remboursement du tiers-payant.", "Cyvelix",
					JCMessageBoxButtons.YesNo, JCMessageBoxImage.Question) == JCMessageBoxResult.Yes) {

				// The sheet is hidden only when the user answers Yes and a clicked row was found.
				if (row != null) {
					(this.DataContext as MainViewModel).MasqueFeuillePapierCommand?.Execute(row.DataContext);

				}
			}



		}

		private void FeuillePapierContextMenu_Opening(object sender, RadRoutedEventArgs e) {
			GridViewRow row = null;
			row = FeuillePapierContextMenu.GetClickedElement<GridViewRow>();

			// The paper-sheet menu opens only over a row whose FseVM type code is "P"; with no row
			// under the click it stays closed.
			e.Handled = row == null || (row.Item as FseVM).Type.Code != "P";
		}
	}

}
