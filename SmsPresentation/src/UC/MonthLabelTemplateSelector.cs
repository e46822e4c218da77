/*
 * Holds two month label templates settable from XAML and adds no selection logic of its own, so
 * the choice rests on the base class.
 */
using System.Windows;
using System.Windows.Controls;
using OblaDor.Sms.Presentation.ViewModel;

namespace OblaDor.Sms.Presentation.UC
{
    public class MonthLabelTemplateSelector : DataTemplateSelector
    {
        public DataTemplate OtherMonthsLabelTemplate { get; set; }
        public DataTemplate CurrentMonthLabelTemplate { get; set; }
    }
}
