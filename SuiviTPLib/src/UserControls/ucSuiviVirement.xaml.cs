/*
 * Code-behind for a view that lists VirementVM items in a Telerik grid and narrows them with an
 * organisme text, a date range and a status combo. Every filter control's change handler calls
 * Filter, which rebuilds the grid's descriptors from scratch; the bFilter flag mutes this while
 * the reset button clears the controls. A header checkbox selects every row, and its own checked
 * state is recomputed from the rows on data load and on each row click, guarded by
 * bSelectAllItemProcessing. Export hands the date range, organisme text and a chosen folder to
 * MainViewModel.ExportCommand. Error messages sent on the virement token are shown in a message
 * box.
 */
using GalaSoft.MvvmLight.Messaging;
using JCFrameworkUILib.MessageBox;
using Microsoft.WindowsAPICodePack.Dialogs;
using SuiviTPLib.Helpers;
using SuiviTPLib.Models;
using SuiviTPLib.ViewModel;
using Telerik.Windows.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace SuiviTPLib.UserControls
{
    /// <summary>
    /// Logique d'interaction pour ucSuiviVirement.xaml
    /// </summary>
    public partial class ucSuiviVirement : UserControl
    {
        /// <summary>
        /// When false, Filter returns at once, so resetting several controls in a row does not
        /// rebuild the descriptors once per control.
        /// </summary>
        private bool bFilter = true;
        /// <summary>
        /// True only while the select-all loop runs; any UpdateValueCheckBoxSelectAll call made
        /// meanwhile leaves the header checkbox untouched.
        /// </summary>
        private bool bSelectAllItemProcessing;
        private enum StatutVirement
        {
            Tous,
            Valide,
            NonValide
        }

        /// <summary>
        /// Item1 is the value the combo reports through SelectedValuePath, and Item2 is the text it
        /// shows through DisplayMemberPath.
        /// </summary>
        List<Tuple<StatutVirement, string>> _lstStatutVirement = new List<Tuple<StatutVirement, string>>
        {
             new Tuple<StatutVirement, string>(StatutVirement.Tous, "Tous"),
             new Tuple<StatutVirement, string>(StatutVirement.Valide, "Validés"),
             new Tuple<StatutVirement, string>(StatutVirement.NonValide, "Non validés")
        };

        public ucSuiviVirement()
        {
            InitializeComponent();
            statutCombo.ItemsSource = _lstStatutVirement;
            statutCombo.SelectedValuePath = "Item1";
            statutCombo.DisplayMemberPath = "Item2";
            statutCombo.SelectedValue = StatutVirement.Tous;
            // Only messages sent with SUIVITP_VIREMENT_TOKEN reach this handler, and of those only
            // the error notification opens a box owned by the control's window.
            Messenger.Default.Register<SuiviTPErrorMessage>(this, MainViewModel.SUIVITP_VIREMENT_TOKEN, x =>
            {
                if (x.Notification == MvvmMessengerHelper.SUIVITP_ERROR_MESSAGE)
                {
                    JCMessageBox.Show(Window.GetWindow(this), x.ErrorMessage, MainViewModel.TITLE_WINDOW, JCMessageBoxButtons.OK, JCMessageBoxImage.Information);
                }
            });
        }

        /// <summary>
        /// Clears and rebuilds every descriptor from the current control values; each condition
        /// that is set adds one more descriptor, and the grid applies them all together.
        /// </summary>
        private void Filter()
        {
            if (!bFilter) return;
            listeVirementGridView.FilterDescriptors.Clear();

            if (!string.IsNullOrEmpty(organisme.Value))
            {
                // The Or composite keeps a row when either the plain or the space-free payer field
                // contains the typed text.
                CompositeFilterDescriptor operationFilter = new CompositeFilterDescriptor() { LogicalOperator = FilterCompositionLogicalOperator.Or };    // Or

                operationFilter.FilterDescriptors = new FilterDescriptorCollection()
                { new FilterDescriptor() { Member = "ReferenceVirement.OrganismePayeur", Operator = FilterOperator.Contains, Value = organisme.Value, MemberType = typeof(string) },
                  new FilterDescriptor() { Member = "ReferenceVirement.OrganismePayeurSansEspace", Operator = FilterOperator.Contains, Value = organisme.Value, MemberType = typeof(string) } };
                listeVirementGridView.FilterDescriptors.Add(operationFilter);
            }

            // Both date bounds are inclusive, and either one may be left empty to leave that side
            // of the range open.
            if (dateVirementDebut.SelectedDate != null)
            {
                FilterDescriptor dateVirementDebutFilter = new FilterDescriptor() { Member = "ReferenceVirement.DateEmissionVirement", Operator = FilterOperator.IsGreaterThanOrEqualTo, Value = dateVirementDebut.SelectedDate.Value };
                listeVirementGridView.FilterDescriptors.Add(dateVirementDebutFilter);
            }

            if (dateVirementFin.SelectedDate != null)
            {
                FilterDescriptor dateVirementFinFilter = new FilterDescriptor() { Member = "ReferenceVirement.DateEmissionVirement", Operator = FilterOperator.IsLessThanOrEqualTo, Value = dateVirementFin.SelectedDate.Value };
                listeVirementGridView.FilterDescriptors.Add(dateVirementFinFilter);
            }

            if (statutCombo.SelectedValue != null)
            {
                // Tous adds no descriptor; Valide keeps rows with VirementEncaisse true and
                // NonValide keeps rows with it false.
                if ((StatutVirement)statutCombo.SelectedValue != StatutVirement.Tous)
                {
                    FilterDescriptor virementEncaisseFilter = new FilterDescriptor() { Member = "VirementEncaisse", Operator = FilterOperator.IsEqualTo, Value = ((StatutVirement)statutCombo.SelectedValue == StatutVirement.Valide) };
                    listeVirementGridView.FilterDescriptors.Add(virementEncaisseFilter); ;
                }
            }
        }


        #region "Evenement charte UI"

        private void Filtre_ValueChanged(object sender, RadRoutedEventArgs e)
        {
            Filter();
        }

        private void Filtre_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Filter();
        }


        private void btnRazFilter_Click(object sender, RoutedEventArgs e)
        {
            // The flag is cleared first so the control resets below do not call Filter; the
            // descriptors are cleared directly, so the grid ends up unfiltered without a rebuild.
            bFilter = false;
            listeVirementGridView.FilterDescriptors.Clear();
            dateVirementDebut.SelectedDate = null;
            dateVirementFin.SelectedDate = null;
            organisme.Value = null;
            statutCombo.SelectedValue = StatutVirement.Tous;
            bFilter = true;
        }

        private void ListeVirementsGridView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // CurrentCell is null when no cell is current, and the ?. operator then gives a null
            // row, so nothing is toggled.
            var row = listeVirementGridView.CurrentCell?.ParentRow as GridViewRow;
            if (row != null)
            {
                // All is used only to walk every match, since the lambda always returns true;
                // collapsing the other rows keeps at most one detail panel open.
                listeVirementGridView.ChildrenOfType<GridViewRow>().Where(x => x != row && x.DetailsVisibility == System.Windows.Visibility.Visible).All(x => { x.DetailsVisibility = System.Windows.Visibility.Collapsed; return true; });

                if (row.DetailsVisibility == System.Windows.Visibility.Visible)
                    row.DetailsVisibility = System.Windows.Visibility.Collapsed;
                else
                    row.DetailsVisibility = System.Windows.Visibility.Visible;
            }
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Runs as a folder picker, so the result names a directory, not a file.
            CommonOpenFileDialog dlg = new CommonOpenFileDialog();
            dlg.Title = "Export des données des virements";
            dlg.IsFolderPicker = true;
            dlg.AddToMostRecentlyUsedList = false;
            dlg.AllowNonFileSystemItems = false;
            dlg.EnsureFileExists = true;
            dlg.EnsurePathExists = true;
            dlg.EnsureReadOnly = false;
            dlg.EnsureValidNames = true;
            dlg.Multiselect = false;
            dlg.ShowPlacesList = true;

            var result = dlg.ShowDialog();

            if (result == CommonFileDialogResult.Ok)
            {
                // Holds the chosen folder path, which is passed to ExportCommand with the start
                // date, the end date and the organisme text, where null becomes an empty string.
                var filePath = dlg.FileName;

                (this.DataContext as MainViewModel).ExportCommand?.Execute(new Tuple<DateTime?, DateTime?, string, string>(dateVirementDebut.SelectedValue, dateVirementFin.SelectedValue, organisme.Value??"", filePath)); 

            }
        }

        #endregion

        #region "CheckBox selection"

        private void ckSelectAll_Click(object sender, RoutedEventArgs e)
        {
            bSelectAllItemProcessing = true;
            var ck = sender as CheckBox;
            if (ck != null)
            {
                // An indeterminate (null) IsChecked counts as unchecked, so it clears every row.
                var isCheck = ck.IsChecked.HasValue && ck.IsChecked.Value;
                foreach (var item in listeVirementGridView.Items)
                {
                    ((VirementVM)item).IsSelected = isCheck;
                }
            }
            bSelectAllItemProcessing = false;
        }

        private void ListeVirementGridView_DataLoaded(object sender, EventArgs e)
        {
            // Reloaded rows may differ in selection, so the header state is recomputed.
            UpdateValueCheckBoxSelectAll();
        }

        /// <summary>
        /// Checks the header only when the grid has at least one item and each item is either
        /// selected or already VirementEncaisse. For example, with three rows where two are
        /// selected and the third is encaissé, it is checked; one unselected, non-encaissé row
        /// unchecks it. An empty grid leaves it unchecked.
        /// </summary>
        private void UpdateValueCheckBoxSelectAll()
        {
            if (!bSelectAllItemProcessing)
            {
                bool bSelectAllValue = false;
                if (listeVirementGridView.Items.Count > 0)
                {
                    bSelectAllValue = true;

                    foreach (VirementVM vir in listeVirementGridView.Items)
                    {
                        bSelectAllValue = bSelectAllValue && (vir.IsSelected || vir.VirementEncaisse);
                    }
                }

                ckSelectAll.IsChecked = bSelectAllValue;
            }
        }

        /// <summary>
        /// A single row toggle can complete or break the "all selected" state, so the header is
        /// recomputed.
        /// </summary>
        private void SelectVirement_Click(object sender, RoutedEventArgs e)
        {
            UpdateValueCheckBoxSelectAll();
        }

        #endregion
    }
}
