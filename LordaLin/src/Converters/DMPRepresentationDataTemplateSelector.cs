/*
 * Picks the template for a DMP list entry from the type of view model in its Context. Creation,
 * authorization and patient credential reset contexts each get their own template, and any other
 * context gets Default.
 */
using System.Windows;
using System.Windows.Controls;

namespace LordaLin.Converters
{
    /// <summary>
    /// Template selector based on DMP items VM
    /// </summary>
    public class DMPRepresentationDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate Default { get; set; }
        public DataTemplate Creation { get; set; }
        public DataTemplate Authorization { get; set; }
        public DataTemplate CreditManagement { get; set; }
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate dt = null;
            if (item is ViewModel.DMP.DMPItemViewModel item_vm)
            {
                // The reset case returns CreditManagement at once. It therefore skips the Default
                // fallback that replaces a null Creation or Authorization template below.
                if (item_vm.Context is ViewModel.DMP.DMPCreateViewModel)
                 dt = Creation;
                else if (item_vm.Context is ViewModel.DMP.DMPAuthorizationViewModel)
                    dt = Authorization;
                else if (item_vm.Context is ViewModel.DMP.DMPResetPatientCreditentialViewModel)
                    return CreditManagement;
                return dt ?? Default;
            }
            // An item that is not a DMPItemViewModel gets null, because dt is never assigned on
            // this path.
            return dt;
        }
    }
}
