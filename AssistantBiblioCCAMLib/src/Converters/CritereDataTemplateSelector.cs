/*
 * Picks a DataTemplate for a criterion row from the row's CritereType. Spin criteria get DTSpin,
 * multi-selection and radio criteria share DTCheck, other types get DTEmpty, and anything that is
 * not exactly a CritereViewModel gets DTNotEmplemented.
 */
using AssistantBiblioCCAMLib.Models;
using AssistantBiblioCCAMLib.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;

namespace AssistantBiblioCCAMLib.Converters
{
	public class CritereDataTemplateSelector : DataTemplateSelector
	{

		public DataTemplate DTCheck { get; set; }
		public DataTemplate DTSpin { get; set; }
		public DataTemplate DTEmpty { get; set; }
		public DataTemplate DTNotEmplemented { get; set; }

		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			try
			{
				Type t = item.GetType();
				// This is an exact type comparison, so a subclass of CritereViewModel also falls
				// through to DTNotEmplemented.
				if (t != typeof(CritereViewModel))
				{
					return DTNotEmplemented;
				}
				CritereViewModel cvm = item as CritereViewModel;
				switch (cvm.Type)
				{
					case CritereType.GenericSpin:
						return DTSpin;
					case CritereType.GenericMultiSelection:
					case CritereType.GenericRadio:
						return DTCheck;
					default:
						return DTEmpty;
				}
			}
			catch (Exception) { }
			return DTNotEmplemented;
		}
	}
}
