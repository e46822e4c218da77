/*
 * Wraps a message as a conversation. Its items are collected from the whole tree once, on first
 * access, and kept sorted by date.
 */
using System.Collections.Generic;
using System.Linq;
using PeltaTro.Sms;

namespace OblaDor.Sms.Presentation.ViewModel
{
    public class SmsConversation : SmsOrigin
    {
        List<IConversationTreeItem> _conversationItems;
        public SmsConversation(SmsOrigin o)
            : base(o)
        { }

        public List<IConversationTreeItem> ConversationItems
        {
            get 
            {
                if (_conversationItems == null)
                {
                    _conversationItems = new List<IConversationTreeItem>();
                    // Visits each node, then recursively its replies (including the replies' own
                    // children), then its Child. The result is sorted with origins keyed by SentAt
                    // and replies by RepliedAt_locale. The list is cached, so later changes to the
                    // tree are not reflected.
                    GetItems(_conversationItems, this);
                    _conversationItems = _conversationItems.OrderBy(x => x is SmsOrigin ? (x as SmsOrigin).SentAt : (x as SmsReply).RepliedAt_locale).ToList();
                }
                return _conversationItems; 
            }
        }

        private static void GetItems(List<IConversationTreeItem> root, IConversationTreeItem o)
        {
            if(root == null)
            {
                root = new List<IConversationTreeItem>();
            }
            root.Add(o);
            SmsOrigin so = o as SmsOrigin;
            if(so != null)
            {
                so.Replies.ForEach(x => GetItems(root, x));
            }
            if (o.Child != null)
            {
                GetItems(root, o.Child);
            }
        }
    }
}
