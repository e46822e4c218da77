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
            // Anything that is not a SmsBodyResource, including null, gets the Me template.
            var t = item as SmsBodyResource;
            if (t != null && (item as SmsBodyResource).Side == MessageSide.You)
                return YouDataTemplate;
            else
                return MeDataTemplate;
        }
    }
}
