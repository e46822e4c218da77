/*
 * Chooses the WPF DataTemplate for a DataComparerViewModel.ADRiMessage value, mapping HasError,
 * WaitingForAction and WaitingForResponse each to one of three settable template properties.
 */
using System.Windows;
using System.Windows.Controls;
using LordaLin.ViewModel;

namespace LordaLin.Converters
{
    public class ADRiMessageDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DTADRiWaitingForResponse { get; set; }
        public DataTemplate DTADRiWaiting { get; set; }
        public DataTemplate DTADRiHasError { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is DataComparerViewModel.ADRiMessage state)
            {
                switch (state)
                {
                    case DataComparerViewModel.ADRiMessage.HasError: return DTADRiHasError;
                    case DataComparerViewModel.ADRiMessage.WaitingForAction: return DTADRiWaiting;
                    case DataComparerViewModel.ADRiMessage.WaitingForResponse: return DTADRiWaitingForResponse;
                    // Unlisted enum values end up here. Items that are not an ADRiMessage, null
                    // included, reach the final return. Both give null, so this selector supplies
                    // no template.
                    default: return null;
                }
            }
            return null;
        }
    }
}
