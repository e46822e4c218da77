/*
 * Pairs an email address with the text shown for it; ToString returns that label, so list controls
 * without a template display the label.
 */
namespace PdfViewerLib.ViewModels
{
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.CommandWpf;
    using GalaSoft.MvvmLight.Messaging;
    using JCFrameworkUILib.MessageBox;
    using CalbeVo.Net;
    using PdfViewerLib.Logging;

    public class EmailViewModel
    {
        public string Email { get; set; }
        public string Libelle { get; set; }

        public override string ToString()
        {
            return this.Libelle;
        }
    }
}
