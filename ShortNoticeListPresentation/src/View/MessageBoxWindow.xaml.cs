using System.Windows;
using ShortNoticeList.ViewModel;

namespace ShortNoticeList.View
{
    /// <summary>
    /// Yes/no question of the short-notice list, closed when its view model asks.
    /// </summary>
    public partial class MessageBoxWindow : Window
    {
        public MessageBoxWindow(string question, DelegateMessageBoxEventHandler answer)
        {
            InitializeComponent();
            var viewModel = new MessageBoxViewModel(answer) { Question = question };
            viewModel.ClosingRequest += (sender, result) => Close();
            DataContext = viewModel;
        }
    }
}
