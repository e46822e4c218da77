/*
 * Code-behind for a paged, filterable and sortable results grid with Excel and CSV export. Some
 * actions need every filtered row rather than one page. They save the pager's size and index, set
 * both to 0 to turn paging off, do their work and then restore them. Filtered rows are pushed to
 * MulticritAgendaRdvViewModel after each filter change and before annotations. Closing is refused
 * while an export or annotation command is still running; otherwise the view model's data is
 * reset.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Threading;
using LordaLin.ViewModel;
using System.Windows;
using Cyvelix.Presentation.Managers;
using Microsoft.Win32;
using MahApps.Metro.Controls;
using System.Windows.Interop;
using System.Windows.Threading;
using Telerik.Windows.Data;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace LordaLin.Windows
{
    /// <summary>
    /// Logique d'interaction pour MulticritAgendaRdvWindow.xaml
    /// </summary>
    public partial class MulticritAgendaRdvWindow : MetroWindow
    {
        private readonly IntPtr Handle;

        public MulticritAgendaRdvWindow()
        {
            // Set before InitializeComponent so controls created from the markup already format
            // dates and numbers with the French culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("fr");
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("fr");

            InitializeComponent();
            Handle = new WindowInteropHelper(this).Handle;
        }

        private void ExportBtn_Click(object sender, RoutedEventArgs e)
        {
            // The context menu holds the Excel and CSV items, which both call ExportResult.
            ExportBtn.ContextMenu.IsOpen = true;
        }

        /// <summary>
        /// True for the whole export; MetroWindow_Closing reads it to refuse closing meanwhile.
        /// </summary>
        bool ExportingData { get; set; }
        private void ExportResult(bool CSV = false)
        {
            var PageSize = radDataPager.PageSize;
            var PageIndex = radDataPager.PageIndex;

            var Extension = CSV ? "csv" : "xlsx";
            var FileCreated = false;

            try
            {
                ExportingData = true;
                // PageIndex goes to 0 before PageSize does, and the finally block restores them in
                // the opposite order, so the saved index is applied against the saved page size.
                // For example, a size of 20 and an index of 3 come back as the fourth page of 20
                // rows.
                radDataPager.PageIndex = 0;
                radDataPager.PageSize = 0;

                var dlg = new SaveFileDialog { DefaultExt = Extension, Filter = $"{(CSV ? "CSV" : "Excel")} files (.{Extension})|.{Extension}|All files (.)|.", FilterIndex = 1 };

                if (dlg.ShowDialog() == true)
                {
                    // Records whether the chosen file existed before writing, so the catch block
                    // can say the target seems to be open elsewhere instead of giving a generic
                    // error.
                    FileCreated = File.Exists(dlg.FileName);

                    // Save document
                    if (CSV)
                    {
                        var csv = resultGrid.ToCsv();
                        File.WriteAllText(dlg.FileName, csv);
                    }
                    else
                    {
                        using (Stream stream = dlg.OpenFile())
                        {
                            resultGrid.ExportToXlsx(stream, new GridViewDocumentExportOptions
                            {
                                ShowColumnFooters = true,
                                ShowColumnHeaders = true,
                                ShowGroupFooters = true,
                            });
                        }
                    }

                    MessageControlManager.GetInstance.DisplayMessage(this, "ValidationExportMessage", MulticritAgendaMsgBox.Name, Cyvelix.Presentation.Controls.MsgType.Info, $"Export au format {(CSV ? "CSV" : "Excel")}", $"Données exportées avec succés.", null, null);
                }
            }
            catch 
            {
                if (FileCreated)
                    MessageControlManager.GetInstance.DisplayMessage(this, "ValidationExportMessage", MulticritAgendaMsgBox.Name, Cyvelix.Presentation.Controls.MsgType.Error, $"Impossible de sauvegarder le fichier", $"Le fichier cible semble être déjà ouvert. Fermez le fichier avant de recommencer l'opération.", null, null);
                else
                    MessageControlManager.GetInstance.DisplayMessage(this, "ValidationExportMessage", MulticritAgendaMsgBox.Name, Cyvelix.Presentation.Controls.MsgType.Error, $"Impossible de sauvegarder le fichier", $"Une erreur s'est produite lors de l'enregistrement.", null, null);
            }
            finally
            {
                // Runs on success, cancel and failure alike, so the grid returns to the user's
                // page and closing is allowed again.
                radDataPager.PageSize = PageSize;
                radDataPager.PageIndex = PageIndex;
                ExportingData = false;
            }
        }

        private void resultGrid_Filtered(object sender, GridViewFilteredEventArgs e)
        {
            UpdateFilteredItems();
        }        
        private bool UpdateFilteredItems()
        {
            // Returns false and does nothing when the grid has no items collection or the
            // DataContext is not the expected view model; AnnotationBtn_Click relies on this to
            // skip its command.
            if (resultGrid?.Items != null && this.DataContext is MulticritAgendaRdvViewModel vm)
            {
                var PageSize = radDataPager.PageSize;
                var PageIndex = radDataPager.PageIndex;
                radDataPager.PageIndex = 0;
                radDataPager.PageSize = 0;

                // With paging off, Items holds every row passing the current filters rather than
                // only the visible page.
                vm.UpdateFilteredResultCommand.Execute(resultGrid.Items);

                radDataPager.PageSize = PageSize;
                radDataPager.PageIndex = PageIndex;

                return true;
            }

            return false;
        }
        private void ClearFilters()
        {
            resultGrid.SortDescriptors.Clear();

            foreach (var column in resultGrid.Columns)
                column.ClearFilters();

            // After clearing, the grid is sorted ascending by its second column, then by its third
            // as a tiebreak, so it needs at least three columns.
            resultGrid.SortDescriptors.Add(new ColumnSortDescriptor() { Column = resultGrid.Columns[1], SortDirection = System.ComponentModel.ListSortDirection.Ascending });
            resultGrid.SortDescriptors.Add(new ColumnSortDescriptor() { Column = resultGrid.Columns[2], SortDirection = System.ComponentModel.ListSortDirection.Ascending });
        }

        private void AnnotationBtn_Click(object sender, RoutedEventArgs e)
        {
            if (UpdateFilteredItems())
                (DataContext as MulticritAgendaRdvViewModel).ShowAnnotationCommand.Execute(null);
        }
        private void ClearFilterButton_Click(object sender, RoutedEventArgs e)
        {
            ClearFilters();
            // Clearing filters can change which rows pass, so the view model is given the
            // refreshed set here.
            UpdateFilteredItems();
        }

        private void MetroWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (DataContext is MulticritAgendaRdvViewModel vm)
            {
                if (vm.ExecutingAnnotationCommand || ExportingData)
                {
                    e.Cancel = true;
                    return;
                }

                // Reached only when neither operation is running, so the view model's data is
                // reset just as the window closes.
                vm.ResetDataCommand.Execute(null);
            }
        }

        private void BtnRecherche_Click(object sender, RoutedEventArgs e)
        {
            // A new search only resets filters and sort; unlike ClearFilterButton_Click, it does
            // not push rows to the view model here.
            ClearFilters();
        }

        private void MenuItemExportExcel_Click(object sender, RoutedEventArgs e)
        {
            ExportResult(false);
        }

        private void MenuItemExportCSV_Click(object sender, RoutedEventArgs e)
        {
            ExportResult(true);
        }
    }
}
