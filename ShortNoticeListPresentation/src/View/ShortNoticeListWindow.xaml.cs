using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using CommonServiceLocator;
using ShortNoticeList.Message;
using ShortNoticeList.Presentation;
using ShortNoticeList.ViewModel;

namespace ShortNoticeList.View
{
    /// <summary>
    /// The short-notice list of a practitioner, in interactive or selection mode. It opens the
    /// entry editor and the yes/no questions its view model asks for, and closes once an entry is
    /// selected.
    /// </summary>
    public partial class ShortNoticeListWindow : Window
    {
        public ShortNoticeListWindow()
        {
            InitializeComponent();
            DataContext = ViewModel;

            Messenger.Default.Register<AddOrUpdateEntryArgs>(this, e =>
                WindowManager.CreateEditorWindow(e.Resource, e.Response).ShowDialog());
            Messenger.Default.Register<MessageBoxArgs>(this, e =>
                new MessageBoxWindow(e.Question, e.Answer) { Owner = this }.ShowDialog());
            Messenger.Default.Register<OnEntrySelectionFinishedArgs>(this, e => Close());
            Closed += (s, e) => Messenger.Default.Unregister(this);
        }

        private ShortNoticeListViewModel ViewModel => ServiceLocator.Current.GetInstance<ShortNoticeListViewModel>();

        /// <summary>
        /// Shows the list of the practitioner at this position (read again each time).
        /// </summary>
        public void ChangePosition(int practitionerPosition)
        {
            ViewModel.PractitionnerIndex = practitionerPosition;
        }

        public void ToInteractivMode()
        {
            ViewModel.SetInteractivView();
        }

        public void ToSelectionMode(SelectionFilter filter, DelegateSelectEntryResponseEventHandler responseCallback)
        {
            ViewModel.SetSelectionView(filter, responseCallback);
        }
    }
}
