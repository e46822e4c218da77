/*
 * Chooses the WPF data template for a settings tab by mapping a TemplateGroupment's Group value to
 * the matching template property, with Instant as the fallback.
 */
using OblaDor.Sms.Presentation.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace OblaDor.Sms.Presentation.UC {
	public class TabSettingsSelector : DataTemplateSelector {
		public DataTemplate Reminders { get; set; }
		public DataTemplate Recalls { get; set; }
		public DataTemplate ShortNoticeList { get; set; }
		public DataTemplate Instant { get; set; }
		public override DataTemplate SelectTemplate(object item, DependencyObject container) {
			if (item is TemplateGroupment) {
				if (item as TemplateGroupment != null) {
					// Each of the four listed groups returns its own template.
					switch ((item as TemplateGroupment).Group) {
						case (EGroupment.REMINDERS):
							return Reminders;
						case (EGroupment.RECALLS):
							return Recalls;
						case (EGroupment.SHORTNOTICELIST):
							return ShortNoticeList;
						case (EGroupment.INSTANT):
							return Instant;
					}
				}
			}
			// Reached for null items, items of other types and Group values not listed above.
			return Instant;
		}
	}
}
