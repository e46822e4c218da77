using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using CalbeVo.Helpers;
using PeltaTro.Sms;

namespace OblaDor.Sms.Presentation.ViewModel
{
    /// <summary>
    /// The receivers of the message being written (UCFSendSms): a number typed in a receiver's
    /// field becomes a receiver when the field loses focus, and backspace on an empty field
    /// removes the last receiver.
    /// </summary>
    public class SendSmsViewModel : Notifier
    {
        public SendSmsViewModel()
        {
            ParseNewReceiverOnLostFocusCommand = new RelayCommand(o => ParseNewReceiver(o as Receiver));
        }

        public ObservableCollection<Receiver> Receivers { get; } = new ObservableCollection<Receiver>();

        public ICommand ParseNewReceiverOnLostFocusCommand { get; private set; }

        public void DeleteLastReceiver()
        {
            if (Receivers.Count > 0)
                Receivers.RemoveAt(Receivers.Count - 1);
        }

        /// <summary>
        /// A receiver whose number is all digits joins the list once; any other text is left in
        /// its field.
        /// </summary>
        private void ParseNewReceiver(Receiver receiver)
        {
            if (receiver == null || string.IsNullOrWhiteSpace(receiver.PhoneNumber) || !ApplicationHelper.IsDigitsOnly(receiver.PhoneNumber))
                return;
            if (!Receivers.Contains(receiver) && !Receivers.Any(r => r.PhoneNumber == receiver.PhoneNumber))
                Receivers.Add(receiver);
        }
    }
}
