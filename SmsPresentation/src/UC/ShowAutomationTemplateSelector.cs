/*
 * Shows the automatic template for a true item and the manual template for false.
 */
using System.Windows;
using System.Windows.Controls;

namespace OblaDor.Sms.Presentation.UC
{
    public class ShowAutomationTemplateSelector : DataTemplateSelector
    {
        public DataTemplate WhenAutoTemplate { get; set; }
        public DataTemplate WhenManualTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            try
            {
                // A null or non-boolean item fails to unbox and falls through to the manual
                // template.
                return ((bool)item == true) ? WhenAutoTemplate : WhenManualTemplate;
            }
            catch
            {
            }
            return WhenManualTemplate;
        }
    }
}
