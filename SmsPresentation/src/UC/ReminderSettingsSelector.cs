/*
 * Picks the WPF data template for a reminder settings item; as written, every item, whether or not
 * it is a SelectableTemplate, gets the NoSettings template.
 */
using OblaDor.Sms.Presentation.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace OblaDor.Sms.Presentation.UC {
	public class ReminderSettingsSelector: DataTemplateSelector {
		public DataTemplate Confirmation { get; set; }
		public DataTemplate FirstReminder { get; set; }
		public DataTemplate SecondReminder { get; set; }
		public DataTemplate NoSettings { get; set;}

		public override DataTemplate SelectTemplate(object item, DependencyObject container) {
			// The as cast yields null for any other type, so such items skip the switch.
			SelectableTemplate template = item as SelectableTemplate;
			if (template != null) {
				switch (template.Groupment) {
				default:
					break;
				}
			}
			return NoSettings;
		}
	}
}
