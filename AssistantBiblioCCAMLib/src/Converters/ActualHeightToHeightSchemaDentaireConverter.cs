using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AssistantBiblioCCAMLib.Converters
{
	public class ActualHeightToHeightSchemaDentaireConverter : System.Windows.Data.IMultiValueConverter
	{
		/// <summary>
		/// Values are the text box, the available height and the parent window, in that order; any
		/// missing or detached element gives 0.
		/// </summary>
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			TextBox tb = values[0] as TextBox;

			//sécurité si le textbox est en cours de destruction
			if (tb != null && PresentationSource.FromVisual(tb) != null)
			{
				if (values[1] is double)
				{
					double height = (double)values[1];

					Window parent = values[2] as Window;

					//sécurité si la parent est en cours de destruction
					if (parent != null && PresentationSource.FromVisual(parent) != null)
					{
						//quand la fenêtre est maximisé, elle possedee une valeur Top non nul(-7) alors
						//que la position de la boite de texte est bien correcte au run-time
						//on compense en remettant ce Top à 0
						double ignoreCompensation = parent.WindowState == WindowState.Maximized ? 0 : parent.Top;

						Point p = tb.TransformToAncestor(parent).Transform(new Point(0, 0));

						// When the window leaves no room below the text box, it keeps its own
						// height.
						if (height < p.Y + ignoreCompensation + tb.ActualHeight)
						{
							return tb.ActualHeight;
						}
						else
						{
							// Otherwise it is stretched to reach the bottom plus one pixel. For
							// example, with height 800, Y 500 and ActualHeight 100, the result is
							// 100 + 200 + 1 = 301.
							return tb.ActualHeight + ((height - p.Y - ignoreCompensation - tb.ActualHeight) + 1);
						}
					}
				}
			}

			return 0d;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
