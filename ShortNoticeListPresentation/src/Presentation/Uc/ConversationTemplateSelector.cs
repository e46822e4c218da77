/*
 * Picks the chat bubble template for each conversation item by which side sent the message.
 */
using ShortNoticeList.Model;
using System.Windows;
using System.Windows.Controls;

namespace ShortNoticeList.Presentation.Uc
{
    public class ConversationTemplateSelector : DataTemplateSelector
    {
        public DataTemplate YouDataTemplate { get; set; }

        public DataTemplate MeDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Anything that is not an SmsBodyResource, including null, gets MeDataTemplate. An
            // unset template property returns null.
            var smsBody = item as SmsBodyResource;
            if (smsBody != null && smsBody.Side == MessageSide.You)
                return YouDataTemplate;
            else
                return MeDataTemplate;
        }
    }
}
