/*
 * Exposes the waiting box text with change notification for binding. The constructor sets it
 * through the setter and keeps the window reference.
 */
using GalaSoft.MvvmLight;
 

namespace JCFrameworkUILib.MessageBox
{
    public class JCWaitingBoxViewModel : ViewModelBase
    {
        string _message;
        JCWaitingBox _view;

        public string Message
        {
            get => _message;
            set {
                _message = value;
                RaisePropertyChanged("Message");
            }
        }

        public JCWaitingBoxViewModel(JCWaitingBox view, string message)
        {
            Message = message;
            _view = view;   
        }
    }
}
