/*
 * Picks the editor template for a contact point in edition mode and the read-only template
 * otherwise.
 */
using System.Windows;
using System.Windows.Controls;
using OblaDor.Sms.Presentation.ViewModel;

namespace OblaDor.Sms.Presentation.UC
{
    public class EditableContactPointTemplateSelector : DataTemplateSelector
    {
        public DataTemplate EditorTemplate { get; set; }
        public DataTemplate ReadOnlyTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            try
            {
                // A null item, or one of another type, throws here, and the empty catch then falls
                // through to the read-only template.
                if (((EditableRecallContactPointViewModel)item).InEditionMode)
                {
                    return EditorTemplate;
                }
            }
            catch { }
            return ReadOnlyTemplate;
        }
    }
}
