/*
 * Code-behind for a Telerik grid of unreconciled items. The constructor subscribes to two
 * messenger messages sent with the reconciliation token: an association confirmation, which asks
 * the user Yes/No and passes the answer back to the message, and an error, which shows an error
 * box. It also fills the status combo column. Double-clicking a row toggles its details panel so
 * that at most one stays open. In the details, a nested grid of candidate invoices colours each
 * compared cell by its match flags, and a button sends the outer row and the chosen candidate to
 * the view model's association command.
 */
using GalaSoft.MvvmLight.Messaging;
using JCFrameworkUILib.MessageBox;
using SuiviTPLib.Helpers;
using SuiviTPLib.Models;
using SuiviTPLib.ViewModel;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace SuiviTPLib.UserControls
{
    /// <summary>
    /// Logique d'interaction pour ucSuiviRspNonRapproche.xaml
    /// </summary>
    public partial class ucSuiviRspNonRapproche : UserControl
    {
        public ucSuiviRspNonRapproche()
        {
            this.InitializeComponent();
            Messenger.Default.Register<ConfirmationAssociationMessage<JCMessageBoxResult>>(
                   this,
                   MainViewModel.SUIVITP_RSPRAPPROCHE_TOKEN,
                   x =>
                   {
                       // Defaults to No, so a message whose notification is not the confirmation
                       // one still gets Execute called, with No.
                       JCMessageBoxResult userQuestion = JCMessageBoxResult.No;

                       // Exécute le traitement de confirmation avant n'importe quelle autre action
                       if (x.Notification == MvvmMessengerHelper.CONFIRMATION_ASSOCIATION)
                       {
                           string message = string.Format("Confirmez vous l'association avec la facture {0} ?", x.NumeroFacture);
                           // Window.GetWindow(this) makes the dialog owned by the window hosting
                           // this control.
                           userQuestion = JCMessageBox.Show(Window.GetWindow(this), message, MainViewModel.TITLE_WINDOW, JCMessageBoxButtons.YesNo, JCMessageBoxImage.Question);
                       }

                       x.Execute(userQuestion);
                   }
               );
            Messenger.Default.Register<SuiviTPErrorMessage>(
                this,
                MainViewModel.SUIVITP_RSPRAPPROCHE_TOKEN,
                x =>
                {
                    if (x.Notification == MvvmMessengerHelper.SUIVITP_ERROR_MESSAGE)
                    {
                        JCMessageBox.Show(Window.GetWindow(this), x.ErrorMessage, MainViewModel.TITLE_WINDOW, JCMessageBoxButtons.OK, JCMessageBoxImage.Error);
                    }
				}
            );

            // Alimente les items source du combo utilisé en édition
            var items = Enum.GetValues(typeof(EnumStatutFSE)).Cast<EnumStatutFSE>().Where(x => x != EnumStatutFSE.Differe
                                                                                            && x != EnumStatutFSE.Annule
                                                                                            && x != EnumStatutFSE.None);
            // The column with unique name StatutFSE must be a GridViewComboBoxColumn; otherwise
            // colStatut is null and the next line throws. The items query is lazy and runs when
            // the combo reads it.
            var colStatut = listeVirementGridView.Columns["StatutFSE"] as GridViewComboBoxColumn;
            colStatut.ItemsSource = items;
        }

        private void listeVirementGridView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Returns null when nothing is selected or the selected row has no generated
            // container, and then nothing happens.
            var row = listeVirementGridView.ItemContainerGenerator.ContainerFromItem(listeVirementGridView.SelectedItem) as GridViewRow;

            if (row != null)
            {
                // Masque les autres rows qui seraient ouverte
                listeVirementGridView.ChildrenOfType<GridViewRow>().Where(x => x != row && x.DetailsVisibility == Visibility.Visible).All(x =>
                {
                    // All is used only to run this assignment on every matching row; returning
                    // true keeps it going through each one.
                    x.DetailsVisibility = Visibility.Collapsed;
                    return true;
                });

                // Because the other rows were collapsed first, this toggle leaves either no
                // details panel open or only this row's panel.
                if (row.DetailsVisibility == Visibility.Visible)
                {
                    row.DetailsVisibility = Visibility.Collapsed;
                }
                else
                {
                    row.DetailsVisibility = Visibility.Visible;
                }
            }
        }

        private void listeFactureMatchScoreGridView_CellLoaded(object sender, CellEventArgs e)
        {
            // Each cell is checked against the candidate's MatchScore bit flags: green if the flag
            // for that column is set, red if not.
            var candidat = e.Cell.ParentRow.DataContext as FseMatchDictionaryVM;
            if (candidat != null && e.Cell.DataColumn != null)
            {
                var prop = e.Cell.DataColumn.UniqueName;
                switch (prop)
                {
                    case "Facture.DateFacture":
                        // Example: if MatchScore holds DateFacture and NomPatient, the date and
                        // name cells turn PaleGreen, while the NIR and first-name cells turn
                        // Tomato.
                        e.Cell.Background = (candidat.MatchScore & EnumMathFacture.DateFacture) == EnumMathFacture.DateFacture ? Brushes.PaleGreen : Brushes.Tomato;
                        break;
                    case "Facture.NIRBeneficiaire":
                        e.Cell.Background = (candidat.MatchScore & EnumMathFacture.NumeroSS) == EnumMathFacture.NumeroSS ? Brushes.PaleGreen : Brushes.Tomato;
                        break;
                    case "Facture.NomBeneficiaire":
                        e.Cell.Background = (candidat.MatchScore & EnumMathFacture.NomPatient) == EnumMathFacture.NomPatient ? Brushes.PaleGreen : Brushes.Tomato;
                        break;
                    case "Facture.PrenomBeneficiaire":
                        e.Cell.Background = (candidat.MatchScore & EnumMathFacture.PrenomPatient) == EnumMathFacture.PrenomPatient ? Brushes.PaleGreen : Brushes.Tomato;
                        break;
                    case "Facture.MontantAttendu":
                        // The amount cell turns green only if both MontantAMO and MontantAMC are
                        // set. If just one is set, the cell is Tomato.
                        e.Cell.Background = ((candidat.MatchScore & EnumMathFacture.MontantAMO) == EnumMathFacture.MontantAMO 
                            && (candidat.MatchScore & EnumMathFacture.MontantAMC) == EnumMathFacture.MontantAMC)? Brushes.PaleGreen : Brushes.Tomato;
                        break;
                    // Other columns keep their background unchanged.
                    default:
                        break;

                }
            }
        }

        private void btnMatchFacture_Click(object sender, RoutedEventArgs e)
        {
            // The button sits in a nested candidate grid, so the nearest GridViewRow is the
            // candidate row.
            var detail = (sender as Button).ParentOfType<GridViewRow>();
            if (detail != null)
            {
                var candidat = detail.DataContext as FseMatchDictionaryVM;
                if (candidat != null)
                {
                    // The candidate row's own parent GridViewRow is the outer row being
                    // reconciled. If it is missing or is not an FseVM, FactureARapproche is sent
                    // as null, and the command still runs if it exists.
                    var rowARapprocher = detail.ParentOfType<GridViewRow>();

                    Console.WriteLine(candidat.Facture.Numero);
                    (this.DataContext as MainViewModel)?.AssociateCommand?.Execute(new AssociateCommandParameterVM { FactureARapproche = rowARapprocher?.DataContext as FseVM, FactureQuiMacth = candidat });
                }
            }
        }
    }
}
