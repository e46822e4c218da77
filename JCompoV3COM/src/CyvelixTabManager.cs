/*
 * Provides a COM host with a signature workflow. SetServerConfiguration stores protocol, server,
 * port and root in the static ServerConfiguration, so values set once apply to later launches and
 * to any other code in the process that reads them. LaunchSignatureCyvelixTab first requests the
 * device list, then opens the signature window. If the device list fails, the error is shown in
 * message boxes and the call ends with an empty output path. A signed PDF path comes back only
 * when the dialog is confirmed and its view model reports a received file.
 */
using System;
using System.Runtime.InteropServices;

using SelbeRa;
using SelbeRa.Managers;
using SelbeRa.Windows;
using JCFrameworkUILib.Helpers;
using JCFrameworkUILib.Web;
using JCFrameworkUILib.MessageBox;
using System.Threading.Tasks;
using SelbeRa.ViewModels;

namespace JCompoV3COM
{
    /// <summary>
    /// Manager de de CyvelixTab
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("5CA19A86-C4D5-4E20-AF6B-318E3DCEB667")]
    [ComVisible(true)]
    [ProgId("JCompoV3COM.CyvelixTabManager")]
    public class CyvelixTabManager : ICyvelixTabManager
    {
        /// <summary>
        /// Permet d'initialiser la configuration du serveur a utiliser
        /// </summary>
        /// <param name="protocol"></param>
        /// <param name="server"></param>
        /// <param name="port"></param>
        /// <param name="root"></param>
        public void SetServerConfiguration(String protocol, String server, Int64 port, String root)
        {
            // Any exception from these assignments is shown in a modal message box and is not
            // passed back, so the COM caller gets no error code.
            try
            {
                ServerConfiguration.Protocol = protocol;
                ServerConfiguration.Server = server;
                // The COM signature takes Int64, but the configuration holds Int32, so the
                // explicit cast narrows the value; for example, 8443 stays 8443.
                ServerConfiguration.Port = (Int32)port;
                ServerConfiguration.Root = root;
            }
            catch(Exception ex)
            {
                JCMessageBox.Show(
                    "Erreur sur la configurtion du CyvelixTab.\n" + ex.Message,
                    "Cyvelix",
                    JCMessageBoxButtons.Ok,
                    JCMessageBoxImage.Hand,
                    true);
            }
        }

        /// <summary>
        /// Permet de lancer la signature CyvelixTab
        /// </summary>
        public void LaunchSignatureCyvelixTab(String lastname, String firstname, String title, String fileIn, out String fileOut)
        {
            // Assigned first so the out parameter holds an empty string on the early return and
            // whenever no signed PDF comes back.
            fileOut = "";
            try
            { 
                // Only AggregateException is caught below, so any other exception type from the
                // busy-state call or the device-list request propagates to the COM caller.
                UiServices.SetBusyState();
                // Récupération de la liste des périphériques
                SelbeRa.Managers.DeviceManager.GetList();
                
            }
            catch(System.AggregateException ae)
            {
                // Handle calls the lambda once per direct inner exception of ae, without
                // flattening nested aggregates, and shows one message box each. Returning true
                // marks each exception as handled, so Handle does not rethrow.
                ae.Handle(e =>
                {
                    String message;
                    // Récupération de la liste des périphériques - erreur WebAPI
                    if (e is CyvelixRestException)
                    {
                        // A failure reported by the web API shows the text that
                        // CyvelixRestException supplies through GetErrorMessage.
                        var exception = e as CyvelixRestException;
                        message = "Erreur sur l'acquisition de la liste des appareils: ";
                        message += "\n" + exception.GetErrorMessage();
                    }
                    // Timeout : Gestion des fichiers trop gros
                    else if (e is TaskCanceledException)
                    {
                        var exception = e as TaskCanceledException;
                        // If the token of the TaskCanceledException was not cancelled, the
                        // exception is treated as a server timeout. If the token was cancelled, it
                        // is treated as a cancelled send.
                        if (exception.CancellationToken.IsCancellationRequested == false)
                        {
                            message = "Timeout : Le serveur CyvelixTab n'a pas répondu dans le délai accordé.";
                        }
                        else
                        {
                            message = "L'envoi du pdf a été annulé. ";
                        }
                    }
                    // autre erreur
                    else
                    {
                        message = "Erreur sur l'acquisition de la liste des appareils: " + e.Message + " ";
                    }
                    System.Windows.MessageBox.Show(
                        message,
                        "Cyvelix",
                        System.Windows.MessageBoxButton.OK,
                        System.Windows.MessageBoxImage.Hand);
                    GC.Collect();
                    GC.WaitForPendingFinalizers();

                    // On renvoie true pour informer la instance de AggregateException que l'on a bien traité l'exception.
                    return true;
                });

                // Once every inner exception is handled, the method returns without opening the
                // signature window, leaving fileOut empty.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                return;
            }
            // PARTIE UI
            SignatureCyvelixTabWindow win = new SignatureCyvelixTabWindow(lastname, firstname, title, fileIn);
           
            // ShowDialog yields true only when the window sets DialogResult to true; null or false
            // leaves fileOut empty.
            bool? retour = win.ShowDialog();
            if (retour != null && retour.Value == true)
            {
                SignatureCyvelixTabViewModel vm = win.DataContext as SignatureCyvelixTabViewModel;
                // fileOut takes the signed file name only when the view model flags the PDF as
                // received and the name is neither null nor empty.
                if(vm.IsPdfReceive && !string.IsNullOrEmpty(vm.FilenamePDFSigned))
                {
                    fileOut = vm.FilenamePDFSigned;
                }
            }
            // The window reference is dropped, and a full collection that waits for finalizers is
            // forced, so the closed window's objects are reclaimed before control returns to the
            // host.
            win = null;

            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
}
