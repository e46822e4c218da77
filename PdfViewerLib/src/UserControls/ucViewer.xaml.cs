using JCFrameworkUILib;
using JCFrameworkUILib.Helpers;
using JCFrameworkUILib.MessageBox;
using PdfViewerLib.Logging;
using PdfViewerLib.ViewModels;
using System;
using System.IO;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Telerik.Windows.Documents.Fixed.FormatProviders;
using Telerik.Windows.Documents.Fixed.FormatProviders.Pdf;
using Telerik.Windows.Documents.Fixed.Model;
using Telerik.Windows.Documents.Fixed.Print;


namespace PdfViewerLib.UserControls
{
    /// <summary>
    /// Interaction logic for ucViewer.xaml
    /// </summary>

    public partial class ucViewer : UserControl
    {
        /// <summary>
        /// One logger shared by all instances of the control.
        /// </summary>
        private static readonly ILog Logger = PdfViewerLib.Logging.LogProvider.GetCurrentClassLogger();

        /// <summary>
        /// init viewer
        /// </summary>
        public ucViewer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// on charge le doc au chargement du contrôle
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                MemoryStream memStream = new MemoryStream();


                // The file is copied into memory and its handle closed right away, so the PDF is
                // not kept locked while it is displayed. A null DataContext or file name ends up
                // in the catch below and leaves the viewer empty.
                using (Stream fileStream = File.OpenRead((DataContext as CyvelixPdfViewerViewModel).FilenamePDF))
                {
                    fileStream.CopyTo(memStream);
                }

                // OnDemand reads pages lazily from memStream, so that stream stays open as long as
                // the document is shown.
                FormatProviderSettings settings = new FormatProviderSettings(ReadingMode.OnDemand);
                RadFixedDocument doc = new PdfFormatProvider(memStream, settings).Import();
                pdfViewer.Document = doc;
                pdfViewer.FitToPage();
            }
            catch (Exception ex)
            {
                Logger.Info("Erreur sur UserControl_Loaded");
                Logger.ErrorException("Erreur sur UserControl_Loaded ", ex);
            }
        }

        /// <summary>
        /// on valide le chgt de page au return
        /// </summary>
        private void tbCurrentPage_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb == null)
            {
                return;
            }
            if (e.Key == Key.Return)
            {
                // The binding uses UpdateSourceTrigger=Explicit, so CurrentPageNumber changes only
                // here on Enter, not on each keystroke.
                BindingExpression be = tb.GetBindingExpression(TextBox.TextProperty);
                be.UpdateSource();
            }
        }

        /// <summary>
        /// click sur le bouton imprimer sur l'interface de l'appli
        /// </summary>
        private void DirectPrint_Click(object sender, RoutedEventArgs e)
        {
            PrintDocument();
        }

        /// <summary>
        /// impression directe du doc sélectionné sur l'interface
        /// </summary>
        public void PrintDocument()
        {
            string oldDefaultPrinterName = string.Empty;
            try
            {
                //on met à jour l'imprimante par défaut
                var default_printer = LocalPrintServer.GetDefaultPrintQueue();
                if (default_printer != null)
                {
                    oldDefaultPrinterName = default_printer.Name;
                }

                // Printing goes through the system default printer, so the chosen printer is made
                // default first; the finally block restores the previous one even when printing
                // throws.
                PrinterSettings.SetDefaultPrinter(cbPrinterSelection.SelectedValue.ToString());

                //Print
                var context = (CyvelixPdfViewerViewModel)DataContext;

                //Paramètres de l'imprimante à utiliser pour l'impression.
                var printerSetting = context.PrinterSelected;

                //Devmodes de l'imprimante à utiliser pour l'impression.
                JCFrameworkUILib.Helpers.PrinterSettings.DEVMODE printerSettingDevMode = context.PrinterDevMode;

                //Nombre de documents à imprimer
                printerSettingDevMode.dmCopies = (short)context.NbPrintAsk;

                //Création des paramètres d'impression avec les paramètres du deskBoard
                JCFrameworkUILib.Helpers.PrinterSettings ps = new JCFrameworkUILib.Helpers.PrinterSettings();
                bool moreThanOneCopyCanBeDone = false;
                if (ps.SetPrinterSetting(printerSetting, printerSettingDevMode, out moreThanOneCopyCanBeDone))
                {
                    //si l'imprimante gère les copies, une seule impression suffit ; sinon on imprime autant de fois que demandé
                    int countPrint = moreThanOneCopyCanBeDone ? 1 : context.NbPrintAsk;

                    //création des paramètres d'impression du doc visionné
                    PrintSettings printSettings = new PrintSettings("Document 1", true);

                    //Impression
                    while (countPrint > 0)
                    {
                        pdfViewer.Print(printSettings);
                        countPrint--;
                    }
                    // Printer settings are reset only after a successful SetPrinterSetting; when
                    // it fails, nothing was applied and only the error box is shown.
                    ps.ResetPrinterSetting(printerSetting);
                }
                else
                {
                    JCMessageBox.Show("Une erreur est survenue lors de l'impression", "Cyvelix Pdf Viewer", JCMessageBoxButtons.OK, JCMessageBoxImage.Error, true);
                }

            }
            catch (Exception ex)
            {
                Logger.Info("Erreur sur PrintDocument");
                Logger.ErrorException("Erreur sur PrintDocument ", ex);
                JCMessageBox.Show("Une erreur est survenue lors de l'impression", "Cyvelix Pdf Viewer", JCMessageBoxButtons.OK, JCMessageBoxImage.Error, true);
            }
            finally
            {
                // The default printer is put back only when one was read before the change; if
                // none existed, the selection made above stays the system default.
                if (!string.IsNullOrEmpty(oldDefaultPrinterName))
                {
                    JCFrameworkUILib.Helpers.PrinterSettings.SetDefaultPrinter(oldDefaultPrinterName);
                }
            }
        }

    }

}
