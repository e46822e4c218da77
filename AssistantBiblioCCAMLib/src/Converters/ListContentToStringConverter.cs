/*
 * Renders the ElementRechercheActe items of a bound list as numbered labels, either one per line
 * or all on a single line.
 */
using AssistantBiblioCCAMLib.ViewModel;
using System;
using System.Collections;
using System.Linq;
using System.Text;
using System.Windows.Data;

namespace AssistantBiblioCCAMLib.Converters
{
	public class ListContentToStringConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value is IList)
			{
				StringBuilder result = new StringBuilder();
				int numero = 1;
				// Only the boxed int 1 selects the single-line form. For example, two items give
				// "1 - A  2 - B" after the trim.
				bool replacenewline = (parameter != null && parameter is int && (int)parameter == 1);
				foreach (object element in (value as IList))
				{
					// Other element types are skipped without using up a number.
					if (element is ElementRechercheActe)
					{
						if (replacenewline)
							result.Append(string.Format(" {0} - {1} ", numero, (element as ElementRechercheActe).Libelle));
						else
							result.AppendLine(string.Format(@"{0} - {1}", numero, (element as ElementRechercheActe).Libelle));
						numero++;
					}
				}
				// Trim drops the final newline of the multi-line form and the outer spaces of the
				// single-line form.
				return result.ToString().Trim();
			}
			return string.Empty;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
