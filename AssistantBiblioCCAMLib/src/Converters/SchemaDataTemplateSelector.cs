using AssistantBiblioCCAMLib.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;

namespace AssistantBiblioCCAMLib.Converters
{
	public class SchemaDataTemplateSelector : DataTemplateSelector
	{
		public DataTemplate DTDefault { get; set; }
		public DataTemplate DTDevis { get; set; }

		/// <summary>
		/// Quote elements get DTDevis; everything else, including null or non-schema items, gets
		/// DTDefault so a template is always returned.
		/// </summary>
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			try
			{
				SchemaDentaireElement schemaElem = item as SchemaDentaireElement;

				if (schemaElem != null)
				{
					if (schemaElem.Type == SchemaType.Devis)
					{
						return DTDevis;
					}
					else
					{
						return DTDefault;
					}
				}
			}
			catch (Exception)
			{
				//Faulty element - template not be selected
			}

			//Return some default template if it can not select a template otherwise it will return null
			return DTDefault;
		}
	}
}
