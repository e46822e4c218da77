using GalaSoft.MvvmLight.Messaging;
using JCFrameworkUILib.MessageBox;
using PdfViewerLib.ViewModels;
using Xunit;

namespace Tests.PdfViewerLibTests
{
    /// <summary>
    /// "Envoyer tout par email" of the PDF viewer window: the mail is prepared for the default
    /// mail client; this machine has none, so the window is asked to tell the user.
    /// </summary>
    public class SendByEmailTests
    {
        [Fact]
        public void WithoutAMailClientTheUserIsToldThroughTheViewerDialog()
        {
            var vm = new MainWindowViewModel { Subject = "Devis" };
            vm.ListeDocumentPdf.Add("devis.pdf");
            vm.EmailsSelected.Add(new EmailViewModel { Email = "patient@example.fr", Libelle = "Patient : patient@example.fr" });

            JCDialogMessage shown = null;
            Messenger.Default.Register<JCDialogMessage>(this, "PDF_VIEWER", msg => shown = msg);
            try
            {
                vm.SendAllByEmailCommand.Execute(null);
            }
            finally
            {
                Messenger.Default.Unregister(this);
            }

            Assert.NotNull(shown);
            Assert.StartsWith("Il n’existe aucun client de messagerie par défaut", shown.Content);
            Assert.Equal("Cyvelix Pdf Viewer", shown.Caption);
            Assert.Equal(JCMessageBoxImage.Error, shown.Icon);
        }
    }
}
