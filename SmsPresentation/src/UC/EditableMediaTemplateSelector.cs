/*
 * Maps a media enum value to the matching SMS, email or post template, defaulting to the SMS
 * template.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaTro.OblaDor;

namespace OblaDor.Sms.Presentation.UC
{
    public class EditableMediaTemplateSelector : DataTemplateSelector
    {
        public DataTemplate SmsTemplate { get; set; }
        public DataTemplate EmailTemplate { get; set; }
        public DataTemplate PostTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            try
            {
                // Unboxing fails for a null or non-EMedia item; the catch swallows it and, like
                // any unlisted enum value, the method ends on the SMS template.
                switch ((EMedia)item)
                {
                    case EMedia.Sms:
                        return SmsTemplate; 

                    case EMedia.Email:
                        return EmailTemplate;

                    case EMedia.Post:
                        return PostTemplate;

                }
            }
            catch
            { }
            return SmsTemplate;
        }
    }
}
