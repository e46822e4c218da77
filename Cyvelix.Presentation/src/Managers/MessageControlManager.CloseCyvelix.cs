using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Cyvelix.Presentation.Controls;

namespace Cyvelix.Presentation.Managers
{
    /// <summary>
    /// The user asks for information about the backup offer: by e-mail (WebSite false) or on the
    /// website (WebSite true).
    /// </summary>
    public class AskInformationEventArgs : EventArgs
    {
        public bool WebSite { get; set; }
    }

    public delegate void DelegateOnAskInformationEventHandler(object sender, AskInformationEventArgs e);

    public partial class MessageControlManager
    {
        /// <summary>
        /// The data protection question asked when Cyvelix closes: Yes or No (None if closed
        /// without an answer); the two information buttons call onAskInformation and leave the
        /// window open.
        /// </summary>
        public static MsgResponse ShowCloseCyvelixDialog(IntPtr parentHandle, DelegateOnAskInformationEventHandler onAskInformation)
        {
            var window = new MessageControlWindow("Protection de vos données",
                "Vos données sont-elles sauvegardées hors du cabinet ?", MsgType.Question,
                new[] { MsgResponse.Yes, MsgResponse.No }, MsgResponse.Yes, null);
            if (parentHandle != IntPtr.Zero)
                new WindowInteropHelper(window).Owner = parentHandle;

            var information = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Left };
            var byEmail = new Button { Content = "Être recontacté", Margin = new Thickness(5) };
            byEmail.Click += (s, e) => onAskInformation?.Invoke(window, new AskInformationEventArgs { WebSite = false });
            var onWebSite = new Button { Content = "En savoir plus", Margin = new Thickness(5) };
            onWebSite.Click += (s, e) => onAskInformation?.Invoke(window, new AskInformationEventArgs { WebSite = true });
            information.Children.Add(byEmail);
            information.Children.Add(onWebSite);
            ((StackPanel)window.Content).Children.Add(information);

            window.ShowDialog();
            return window.DResult;
        }
    }
}
