/*
 * Presents the status of one sent message. FromSmsOrigin fills the receiver name, the message, and
 * the cancellation and validation flags. Assigning Message flattens the message's conversation
 * tree into ConversationItem for display. CloseCommand hides the window passed as its parameter.
 */
using PeltaTro.Extensions;
using PeltaTro.Sms;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace OblaDor.Sms.Presentation.ViewModel
{
    public class MessageStatusViewModel : Notifier
    {
        string _receiverFullName;

        public string ReceiverFullName
        {
            get { return _receiverFullName; }
            set
            {
                _receiverFullName = value;
                Notify("ReceiverFullName");
            }
        }

        SmsOrigin _message;

        public SmsOrigin Message
        {
            get { return _message; }
            set
            {
                // Each assignment raises the Message notification first, then rebuilds
                // ConversationItem from the new value.
                _message = value;
                Notify("Message");
                ConversationItem = SortConversation(_message);
            }
        }

        bool _hasCancellation;

        public bool HasCancellation
        {
            get { return _hasCancellation; }
            set
            {
                _hasCancellation = value;
                Notify("HasCancellation");
            }
        }

        bool _hasValidation;

        public bool HasValidation
        {
            get { return _hasValidation; }
            set
            {
                _hasValidation = value;
                Notify("HasValidation");
            }
        }

        List<IConversationTreeItem> _conversationItem;

        public List<IConversationTreeItem> ConversationItem
        {
            get { return _conversationItem; }
            set
            {
                _conversationItem = value;
                Notify("ConversationItem");
            }
        }


        public MessageStatusViewModel()
        {
            CloseCommand = new RelayCommand(
                delegate(object s)
                {
                    Close(s);
                }
            );
        }

        public void FromSmsOrigin(SmsOrigin message)
        {
            // The name and first name are joined with a single space that follows the name only
            // when a name is present. For example, "A" and "B" give "A B", "A" alone gives "A "
            // with a trailing space, and "B" alone gives "B".
            ReceiverFullName = "";
            if (!string.IsNullOrWhiteSpace(message.Name))
                ReceiverFullName = message.Name + " ";
            if (!string.IsNullOrWhiteSpace(message.FirstName))
                ReceiverFullName += message.FirstName;

            Message = message;
            // The flags are read after Message is assigned, so they describe the same object the
            // conversation was built from.
            HasCancellation = Message.IsCancelled();
            HasValidation = Message.IsValidated();
        }

        public ICommand CloseCommand { get; private set; }

        /// <summary>
        /// Sets Visibility to Hidden instead of closing, so the Window object stays alive and can
        /// be shown again.
        /// </summary>
        private void Close(object elementContainer)
        {
            Window currentWindow = elementContainer as Window;
            if (currentWindow != null)
                currentWindow.Visibility = Visibility.Hidden;
        }

        List<IConversationTreeItem> SortConversation(SmsOrigin sms)
        {
            List<IConversationTreeItem> items = new List<IConversationTreeItem>();
            SortConversation(items, sms);
            return items;
        }

        // recursivité sur l'arbre de message pour construire une liste pour la vue WPF
        void SortConversation(List<IConversationTreeItem> lst, IConversationTreeItem item)
        {
            // The result is built depth-first along Child: each node, then its direct replies,
            // then the branch of its child. For example, A with replies r1 and r2 and child B with
            // reply r3 yields A, r1, r2, B, r3. Replies are added as they are and are not visited
            // themselves, so a reply's own Child is never followed.
            lst.Add(item);
            // le message courant contient des réponses on les ajoute à la liste
            if (item is SmsOrigin && (item as SmsOrigin).Replies != null && (item as SmsOrigin).Replies.Count > 0)
            {
                lst.AddRange((item as SmsOrigin).Replies);
            }
            if (item.Child != null)
            {
                SortConversation(lst, item.Child);
            }
        }
    }
}
