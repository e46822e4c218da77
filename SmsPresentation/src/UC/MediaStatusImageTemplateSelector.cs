/*
 * Picks a status icon template from a media status. The status comes either from a recall detail
 * row or from a grid filter's distinct-value entry. Each listed status maps to its own template,
 * and anything else, including a failed cast, ends on the unknown template.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using PeltaTro.OblaDor;
using OblaDor.Sms.Presentation.ViewModel;

namespace OblaDor.Sms.Presentation.UC
{
    public class MediaStatusImageTemplateSelector : DataTemplateSelector
    {
        public DataTemplate PendingMediaCreationTemplate { get; set; }
        public DataTemplate WaitTemplate { get; set; }
        public DataTemplate ReceivedTemplate { get; set; }
        public DataTemplate FailedTemplate { get; set; }
        public DataTemplate UnknownTemplate { get; set; }
        public DataTemplate EmptyTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            try
            {
                // Empty is the fallback for items of any other type, so they get the empty
                // template rather than the unknown one.
                EMediaStatus status = EMediaStatus.Empty;
                if(item is RecallProcessDetailViewModel)
                {
                    status = (item as RecallProcessDetailViewModel).ContactPointStatus;
                }
                else if(item is DistinctValueViewModel)
                {
                    // Distinct-value entries carry the status boxed in RawValue; a null or wrongly
                    // typed value throws here, and the catch leads to the unknown template.
                    status = (EMediaStatus)(item as DistinctValueViewModel).RawValue;
                }

                switch (status)
                {
                    case EMediaStatus.PendingMediaCreation:
                        return PendingMediaCreationTemplate;

                    case EMediaStatus.Wait:
                        return WaitTemplate;

                    case EMediaStatus.Failed:
                        return FailedTemplate;

                    case EMediaStatus.Empty:
                        return EmptyTemplate;

                    case EMediaStatus.Received:
                        return ReceivedTemplate;
                    
                    case EMediaStatus.Unknown:
                        return UnknownTemplate;

                }
            }
            catch
            { }
            return UnknownTemplate;
        }
    }
}
