/*
 * Window that collects PDFs into closable tabs, each with its own CyvelixPdfViewerViewModel, while
 * a MainWindowViewModel in DataContext aggregates addresses, paths, subject and printer across all
 * tabs. Callers add documents through AddPdfViewer, which parses the address string, updates both
 * view models, builds the tab and shows the window. Hiding clears all tabs and window state, so
 * the next batch starts empty. Print-all switches the system default printer, applies one DEVMODE,
 * prints each tab as often as requested and restores the earlier default.
 */
using JCFrameworkUILib.MessageBox;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Printing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using CalbeVo.Net;
using GalaSoft.MvvmLight.Messaging;
using Telerik.Windows.Controls;
using PdfViewerLib.Logging;
using PdfViewerLib.Helpers;
using PdfViewerLib.ViewModels;
using JCFrameworkUILib.Helpers;

namespace PdfViewerLib.Windows
{
    /// <summary>
    /// Interaction logic for CyvelixPdfViewer.xaml
    /// </summary>
    public partial class CyvelixPdfViewer : Window
    {
        private static readonly ILog Logger = LogProvider.GetCurrentClassLogger();

        /// <summary>
        /// Raised after the window has cleared its state while closing.
        /// </summary>
        public event RoutedEventHandler ClosingPdfViewer;

        public CyvelixPdfViewer()
        {
            this.InitializeComponent();

            // Class handler for the tab close routed event, so the close button inside any
            // RadTabItem removes that tab.
            EventManager.RegisterClassHandler(typeof(RadTabItem), RoutedEventHelper.CloseTabEvent, new RoutedEventHandler(OnRadItemCloseButtonClicked), false);

            MaxHeight = SystemParameters.MaximizedPrimaryScreenHeight;
            GreenPalette.LoadPreset(GreenPalette.ColorVariation.Dark);

            this.DataContext = new MainWindowViewModel();

            // View models send JCDialogMessage with the token "PDF_VIEWER"; the window shows each
            // as a modal box owned by itself and passes the button result to the message's
            // callback.
            Messenger.Default.Register<JCFrameworkUILib.MessageBox.JCDialogMessage>(this, "PDF_VIEWER", msg =>
            {
                JCMessageBoxResult result = JCMessageBoxResult.Cancel;

                result = JCMessageBox.Show(this, msg.Content, msg.Caption, msg.Button, msg.Icon);

                msg.ProcessCallback(result);
            });
        }

        /// <summary>
        /// Adds one PDF as a new tab. email is a ';'-separated list of entries, each a bare address
        /// or "label£address". nbPrint sets the print count, and module names the tab and selects
        /// the module's printer.
        /// </summary>
        public void AddPdfViewer(string pdf, string email, string emailSubject, int nbPrint, string module)
        {
            Logger.Info("AddPdfViewer");

            try
            {
                MainWindowViewModel vmWindow = DataContext as MainWindowViewModel;
                CyvelixPdfViewerViewModel vmUC = new CyvelixPdfViewerViewModel();

                //Liste des emails
                if (!string.IsNullOrEmpty(email))
                {
                    email.Split(';').All(x =>
                    {
                        string libelle = "";
                        string mail = "";
                        int index = x.IndexOf('£');
                        if (index > 0)
                        {
                            mail = x.Substring(index + 1).Trim();
                            libelle = x.Substring(0, index).Trim() + " : " + mail;

                        }
                        else
                        {
                            mail = libelle = x.Trim();
                        }

                        // Only entries whose mail part matches this address pattern in full,
                        // ignoring case, are kept; the others are dropped without notice.
                        if (System.Text.RegularExpressions.Regex.IsMatch(mail,
                             @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z",
                              System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                        {
                            var emailVM = new EmailViewModel() { Email = mail, Libelle = libelle };
                            // The tab receives every valid address, duplicates included.
                            vmUC.ListeEmail.Add(emailVM);

                            // The window list is de-duplicated by exact address text, and the
                            // first address it ever receives becomes the selected recipient while
                            // the selection is empty.
                            if (!vmWindow.ListeEmail.Any(y => y.Email == emailVM.Email))
                            {
                                vmWindow.ListeEmail.Add(emailVM);

                                if (vmWindow.EmailsSelected != null && vmWindow.EmailsSelected.Count == 0)
                                    vmWindow.EmailsSelected.Add(emailVM);
                            }
                        }

                        return true;
                    });
                }

                // The window keeps the first non-blank subject it is given; later calls only set
                // the tab's own subject.
                if (string.IsNullOrWhiteSpace(vmWindow.Subject))
                    vmWindow.Subject = emailSubject;

                vmWindow.ListeDocumentPdf.Add(pdf);

                vmUC.FilenamePDF = pdf;

                // The tab preselects its first valid address, replacing any previous selection.
                if (vmUC.ListeEmail.Count > 0)
                {
                    vmUC.EmailsSelected.Clear();
                    vmUC.EmailsSelected.Add(vmUC.ListeEmail[0]);
                }

                vmUC.Subject = emailSubject;
                vmUC.NbPrintAsk = nbPrint;

                vmUC.ModuleSource = module;

               
                // The printer lookup runs only when a module is given; otherwise the tab keeps the
                // default printer name read by its constructor.
                if (!string.IsNullOrWhiteSpace(module))
                {
                    vmUC.PrinterSelected = CyvelixWindows.GetModulePrinterName(module);
                    PrinterSettings.DEVMODE printerConfig = new PrinterSettings.DEVMODE(); ;

                    // The DEVMODE is stored only when the module's configuration is found;
                    // otherwise PrinterDevMode keeps its default value.
                    if (CyvelixWindows.GetModulePrinterConfig(module, ref printerConfig))
                        vmUC.PrinterDevMode = printerConfig;


                    try
                    {
                        // Falls back to the system default queue when the module gave no printer
                        // name; a failure here is logged and does not stop the tab from being
                        // added.
                        if (vmUC.PrinterSelected == null)
                            vmUC.PrinterSelected = LocalPrintServer.GetDefaultPrintQueue().Name;
                    }
                    catch (Exception ex)
                    {
                        Logger.ErrorException("Erreur sur AddPdfViewer (LocalPrintServer.GetDefaultPrintQueue().Name) ", ex);
                    }

                    // The first module tab that yields a printer sets the window's printer; later
                    // tabs leave it unchanged.
                    if (string.IsNullOrWhiteSpace(vmWindow.PrinterSelected))
                        vmWindow.PrinterSelected = vmUC.PrinterSelected;
                }
                    

                var uc = new UserControls.ucViewer();
                uc.DataContext = vmUC;

                // The module text becomes the tab header, rendered through the window's header
                // template resource.
                var item = new RadTabItem { Header = module };
                var radTabITemHeaderDataTemplate = this.Resources["RadTabITemHeaderDataTemplate"];

                item.Content = uc;
                item.HeaderTemplate = (DataTemplate)radTabITemHeaderDataTemplate;

                tcPdfViewer.Items.Add(item);


                // After the Add the count is at least one, so every successful call shows the
                // window and then selects the new last tab.
                if (tcPdfViewer.Items.Count >= 1)
                {
                    this.Show();
                   
                }

                tcPdfViewer.SelectedIndex = tcPdfViewer.Items.Count - 1;

            }
            catch (Exception e)
            {
                // Any failure is logged and shown as a warning; tabs added by earlier calls stay
                // open.
                Logger.ErrorException("Erreur sur AddPdfViewer ", e);
                JCMessageBox.Show(this, "Une erreur est survenue lors de la création du Pdf viewer", "Cyvelix Pdf Viewer", JCMessageBoxButtons.OK, JCMessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Hides rather than closes the window, then clears every tab and resets every window-level
        /// collection and value, so the next AddPdfViewer starts with no subject, printer or
        /// selection.
        /// </summary>
        public void HidePdfViewer()
        {
            this.Hide();

            tcPdfViewer.Items.Clear();
            var vm = (MainWindowViewModel)this.DataContext;
            vm.EmailsSelected.Clear();
            vm.PrinterSelected = null;
            vm.Subject = null;
            vm.ListeEmail.Clear();
            vm.ListeDocumentPdf.Clear();
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            HidePdfViewer();
        }

        private void CyvelixPdfViewerWindow_Closing(object sender, CancelEventArgs e)
        {
            // Clears the window state the same way as the exit button, then notifies
            // ClosingPdfViewer subscribers.
            HidePdfViewer();

            ClosingPdfViewer?.Invoke(this, new RoutedEventArgs());
        }

        private void OnRadItemCloseButtonClicked(object sender, RoutedEventArgs e)
        {
            // sender is the tab that raised the close event; only the tab is removed, and the
            // window view model's paths and addresses are left unchanged.
            RadTabItem tab = sender as RadTabItem;
            if (tab != null)
            {
                tcPdfViewer.Items.Remove(tab);
            }
        }

        private void DirectAllPrint_Click(object sender, RoutedEventArgs e)
        {
            // Remembered so the finally block can restore the system default printer whether
            // printing succeeds or fails.
            string defaultPrinterName = null;

            try
            {
                if (LocalPrintServer.GetDefaultPrintQueue() != null)
                    defaultPrinterName = LocalPrintServer.GetDefaultPrintQueue().Name;

                // The combo box selection becomes the system default printer for the print run;
                // with no selection the ToString call throws and the catch reports it.
                JCFrameworkUILib.Helpers.PrinterSettings.SetDefaultPrinter(cbPrinterSelection.SelectedValue.ToString());
               
                var vm = (MainWindowViewModel)this.DataContext;

                //chargement des configuration pour l'imprimante du PDF courant
                JCFrameworkUILib.Helpers.PrinterSettings.DEVMODE devmode = new JCFrameworkUILib.Helpers.PrinterSettings.DEVMODE();

                // The first tab whose stored DEVMODE names the window's selected printer supplies
                // the settings; if none matches, the freshly built DEVMODE is used.
                foreach (RadTabItem tabitem in tcPdfViewer.Items)
                { 
                   var uc = (tabitem.Content as UserControl);
                   CyvelixPdfViewerViewModel cyvelixPdfVM = uc.DataContext as CyvelixPdfViewerViewModel;

                    if (cyvelixPdfVM != null && cyvelixPdfVM.PrinterDevMode.dmDeviceName == vm.PrinterSelected)
                    {
                        devmode = cyvelixPdfVM.PrinterDevMode;
                        break;
                    }
                  
                }


                /*NB : configuration de l'imprimante*/
                JCFrameworkUILib.Helpers.PrinterSettings printerSetting = new JCFrameworkUILib.Helpers.PrinterSettings();
                // Copies are forced to 1 because the loop below repeats Print NbPrintAsk times.
                // For example, NbPrintAsk 3 gives three Print calls of one copy each.
                devmode.dmCopies = 1; //nb de copies sera gere
                bool bLandscape = false;

                // Applies the chosen DEVMODE to the selected printer before any document is sent.
                printerSetting.SetPrinterSetting(vm.PrinterSelected, devmode, out bLandscape);

                Telerik.Windows.Documents.Fixed.Print.PrintSettings settings = new Telerik.Windows.Documents.Fixed.Print.PrintSettings("Document 1", true);

                foreach (RadTabItem tabitem in tcPdfViewer.Items)
                {
                    var uc = (tabitem.Content as UserControl);
                    // Each tab's viewer is found by the name "pdfViewer" and printed NbPrintAsk
                    // times with the same settings; a tab whose count is zero prints nothing.
                    var pdfV = uc.FindName("pdfViewer") as Telerik.Windows.Controls.RadPdfViewer;
                    CyvelixPdfViewerViewModel cyvelixPdfVM = (CyvelixPdfViewerViewModel)uc.DataContext;

                    for (int i = 0; i < cyvelixPdfVM.NbPrintAsk; i++)
                    {
                        pdfV.Print(settings);
                    }
                }

                //RESET
                printerSetting.ResetPrinterSetting(vm.PrinterSelected);
            }
            catch (Exception ex)
            {
                // Any failure is logged and shown as a warning; the finally block still runs.
                Logger.ErrorException("Erreur sur DirectAllPrint_Click ", ex);
                JCMessageBox.Show(this, "Une erreur est survenue lors de l'impression", "Cyvelix Pdf Viewer", JCMessageBoxButtons.OK, JCMessageBoxImage.Warning);
            }
            finally
            {
                // Restores the previous default printer only when one was read before switching.
                if (!string.IsNullOrEmpty(defaultPrinterName))
                    JCFrameworkUILib.Helpers.PrinterSettings.SetDefaultPrinter(defaultPrinterName);
               
            }
        }
    }
}
