using System;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using CommonServiceLocator;
using PeltaTro.OblaDor;
using ShortNoticeList.Message;
using ShortNoticeList.Model;
using ShortNoticeList.ViewModel;

namespace ShortNoticeList.View
{
    /// <summary>
    /// Adds or edits one entry of the short-notice list through the locator's editor view model;
    /// closes once the edition is finished (stored or left).
    /// </summary>
    public partial class EntryEditorWindow : Window
    {
        private readonly EntryEditorViewModel _viewModel;

        public EntryEditorWindow(EntryResource resourceToAddOrUpdate, DelegateAddOrUpdateEntryResponseEventHandler responseCallback)
        {
            Resources.Add("BoolToVisibility", new BooleanToVisibilityConverter());
            InitializeComponent();
            _criticity.ItemsSource = Enum.GetValues(typeof(Criticity));

            // A new editor for each window, registered as the locator's EntryEditor does; Clean
            // drops it when the window closes.
            ViewModelLocator.Clean();
            SimpleIoc.Default.Register<EntryEditorViewModel>();
            _viewModel = ServiceLocator.Current.GetInstance<EntryEditorViewModel>();
            _viewModel.SetProcessHandlers(resourceToAddOrUpdate, responseCallback);
            DataContext = _viewModel;

            Messenger.Default.Register<OnEntryEditionFinishedArgs>(this, e => Dispatcher.BeginInvoke((Action)Close));
            Closed += (s, e) =>
            {
                Messenger.Default.Unregister(this);
                ViewModelLocator.Clean();
            };
        }

        /// <summary>
        /// For an entry asked by the agenda for a known patient: the patient stays the one given.
        /// </summary>
        public void SetConfirmMode()
        {
            _viewModel.UseInteractivMode(false);
            _confirm.Content = "Confirmer";
        }
    }
}
