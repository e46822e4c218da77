using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using CommonServiceLocator;
using ShortNoticeList.Message;
using ShortNoticeList.ViewModel;

namespace ShortNoticeList.View
{
    /// <summary>
    /// The process run on a freed slot, shown on the locator's ProcessAreaViewModel (whose
    /// SelectedArea the API sets before showing); asks its yes/no questions.
    /// </summary>
    public partial class ProcessAreaWindow : Window
    {
        public ProcessAreaWindow()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetInstance<ProcessAreaViewModel>();

            Messenger.Default.Register<ProcessMessageBoxArgs>(this, e =>
                new MessageBoxWindow(e.Question, e.Answer) { Owner = this }.ShowDialog());
            Closed += (s, e) => Messenger.Default.Unregister(this);
        }
    }
}
