/*
 * Backs a yes/no dialog whose view binds Question and the two commands. Each command first passes
 * the user's choice to the answer callback given at construction, then raises ClosingRequest with
 * the same value for the view to act on.
 */
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using ShortNoticeList.Message;

namespace ShortNoticeList.ViewModel
{
    public class MessageBoxViewModel : ViewModelBase
    {
        public MessageBoxViewModel(DelegateMessageBoxEventHandler answer)
        {
            Answer = answer;
            YesCommand = new RelayCommand(() => Yes());
            NoCommand = new RelayCommand(() => No());
        }

        public event DelegateCloseableEventHandler ClosingRequest;

        string _question = "";
        public string Question
        {
            get { return _question; }
            set { Set(() => Question, ref _question, value); }
        }

        DelegateMessageBoxEventHandler Answer { get; set; }
        public ICommand YesCommand { get; private set; }
        public ICommand NoCommand { get; private set; }

        void Yes()
        {
            // The callback runs before ClosingRequest, so the answer is handled while the dialog
            // is still open; both calls are skipped when nothing is attached.
            Answer?.Invoke(true);
            ClosingRequest?.Invoke(this, true);
        }

        void No()
        {
            Answer?.Invoke(false);
            ClosingRequest?.Invoke(this, false);
        }

    }
}
