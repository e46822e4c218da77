using System.Windows.Controls;

namespace OblaDor.Sms.Presentation.ViewModel
{
    /// <summary>
    /// The main window's two areas: the aside on the left and the page; RouteManager sets them
    /// when it navigates.
    /// </summary>
    public class ContainerViewModel : Notifier
    {
        private UserControl _aside;
        private UserControl _page;

        public UserControl Aside { get => _aside; set { _aside = value; Notify("Aside"); } }
        public UserControl Page { get => _page; set { _page = value; Notify("Page"); } }
    }
}
