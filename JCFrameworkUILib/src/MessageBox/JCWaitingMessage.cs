/*
 * Messenger payloads. JCWaitingBox registers for JCWaitingEndMessage under its TARGET token and
 * closes on receipt.
 */
using GalaSoft.MvvmLight.Messaging;

namespace JCFrameworkUILib.MessageBox
{
    public class JCWaitingMessage : GenericMessage<string>
    {
        public JCWaitingMessage(string waitingMessage) : base(waitingMessage)
        {

        }
    }

    public class JCWaitingEndMessage : GenericMessage<bool>
    {
        public JCWaitingEndMessage(bool isOk) : base(isOk)
        {

        }
    }
}
