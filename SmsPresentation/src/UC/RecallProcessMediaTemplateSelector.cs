/*
 * Picks a template for a recall's contact medium, read either from a recall detail row or from a
 * grid filter's distinct-value entry. For a detail row, the last contact point's media type wins.
 * Without one, a phone number on the recall entry means SMS, and otherwise an email means Email. A
 * value that stays None, or fails to cast, gets NoTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaTro.OblaDor;
using Telerik.Windows.Controls.GridView;
using OblaDor.Sms.Presentation.ViewModel;

namespace OblaDor.Sms.Presentation.UC
{
    /// <summary>
    /// DataTemplate selector for display media type
    /// </summary>
    public class RecallProcessMediaTemplateSelector : DataTemplateSelector
    {
        public DataTemplate SmsTemplate { get; set; }

        public DataTemplate EmailTemplate { get; set; }

        public DataTemplate AddressTemplate { get; set; }

        public DataTemplate NoTemplate{ get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            try
            {
                // None is kept when the item has no last contact point and its recall entry is
                // missing or has neither a phone number nor an email.
                EMediaWithNone _typeOfMedia = EMediaWithNone.None;

                // Depending on the class of the item passed into the SelectTemplate method.
                if (item is RecallProcessDetailViewModel)
                {
                    RecallProcessDetailViewModel recallModel = item as RecallProcessDetailViewModel;
                    if (recallModel.LastContactPoint != null)
                    {
                        _typeOfMedia = recallModel.MediaType;
                    }
                    // LastContactPoint does not always exist, so the MediaType information is retrieved from the RecallEntry
                    else if (recallModel.RecallEntry != null )
                    {
                        // The phone number is checked first, so an entry with both a phone number
                        // and an email shows as SMS.
                        if (!string.IsNullOrWhiteSpace(recallModel.RecallEntry.PhoneNumber))
                        {
                            _typeOfMedia = EMediaWithNone.Sms;
                        }
                        else if (!string.IsNullOrWhiteSpace(recallModel.RecallEntry.Email))
                        {
                            _typeOfMedia = EMediaWithNone.Email;
                        }
                    }
                }
                else if (item is DistinctValueViewModel)
                {
                    _typeOfMedia = (EMediaWithNone)((DistinctValueViewModel)item).RawValue;
                }

                // Filter to the right datatemplate for media type which is going to display
                switch (_typeOfMedia)
                {
                    case EMediaWithNone.Sms: 
                        return SmsTemplate;

                    case EMediaWithNone.Email:
                        return EmailTemplate;

                    case EMediaWithNone.PostMail:
                        // PostMail can only come from the last contact point's media type or from
                        // a distinct value, since the recall-entry path never sets it.
                        return AddressTemplate;
                }
            }
            catch
            {
            }
            return NoTemplate;
        }
    }
}
