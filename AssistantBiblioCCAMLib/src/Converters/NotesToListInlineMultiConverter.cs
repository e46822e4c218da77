/*
 * Builds the rich text for a billing note tied to a selected specific reimbursement type, returned
 * as a collection of Inline elements for a bound text display. Two reimbursement types get fixed
 * wording; for the others the raw notes text is reformatted line by line.
 */
using AssistantBiblioCCAMLib.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;

namespace AssistantBiblioCCAMLib.Converters
{
	public class NotesToListInlineMultiConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			ObservableCollection<Inline> oc = new ObservableCollection<Inline>();

			// The collection comes back empty when the two bindings are not both supplied, the
			// notes text is null, or the second value is not a TypeRemboursementSpecifique.
			if (values != null && values.Length == 2)
			{
				string notes = values[0] as string;
				TypeRemboursementSpecifique typeRemb;

				if (notes != null)
				{
					var obj = values[1];

					//decision de remboursement specifique selectionnée
					if (obj is TypeRemboursementSpecifique)
					{
						typeRemb = (TypeRemboursementSpecifique)obj;

						oc.Add(new Bold(new Italic(new Run("En cochant cette case, vous appliquez la note de facturation suivante:"))));

						oc.Add(new LineBreak());
						// The two fixed-wording types ignore the notes content, though notes must
						// still be non-null to get here.
						if (typeRemb == TypeRemboursementSpecifique.NRD_RemboursementExceptionel)
						{
							oc.Add(new Bold(new Run("Facturation pour :")));
							oc.Add(new LineBreak());
							oc.Add(new Italic(new Run(@"Prothèse dentaire fixée dentoportée quand au moins une dent pilier ne peut être reconstituée de façon durable par une obturation. La ou les radiographies dont la nécessité médicale est validée scientifiquement sont conservées dans le dossier du patient.")));
							oc.Add(new LineBreak());
							oc.Add(new Italic(new Run(@"Les prothèses plurales [bridges] implantoportées, les prothèses dentaires sur dents temporaires, les prothèses dentaires ou dents à tenon préfabriquées, les prothèses dentaires ou dents à tenon provisoires, les piliers de bridge à recouvrement partiel ne sont pas pris en charge.")));
							
						}else if (typeRemb == TypeRemboursementSpecifique.NRD)
						{
							oc.Add(new Italic(new Run(@"Couronne dentaire fixée dentoportée quand la dent ne peut être reconstituée de façon durable par une obturation. La ou les radiographies dont la nécessité médicale est validée scientifiquement sont conservées dans le dossier du patient.")));
						}else if (!string.IsNullOrWhiteSpace(notes))
						{
							// Carriage returns are dropped so the split on '\n' below yields lines
							// without a trailing '\r'.
							notes = notes.Replace("\r", "").Replace("Facturationá","Facturation ");

							// Text before the first "Facturation" is discarded; if it is absent
							// the whole text is kept.
							int pos = notes.IndexOf("Facturation");
							string[] notesSplit = (pos < 0 ? notes : notes.Substring(pos)).Split('\n');

							int pos2;
							foreach (var note in notesSplit)
							{
								//le gras avant les 2 points
								if ((pos2 = note.IndexOf(" :")) > 0) {
									// The part up to and including " :" is bold and the rest
									// italic: "Facturation : texte" has " :" at index 11, giving
									// bold "Facturation :" and italic " texte"; a line starting
									// with " :" (index 0) stays wholly italic.
									oc.Add(new Bold(new Run(note.Substring(0, pos2 + 2))));
									oc.Add(new Italic(new Run(note.Substring(pos2 + 2))));
								}
								else
									oc.Add(new Italic(new Run(note)));

								oc.Add(new LineBreak());
							}
						}
					}
				}
			}
			return oc;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
