/*
 * Chooses the data template for each item: a ColorViewModel, or any subclass of it, gets
 * ColorTemplate, and every other item, null included, gets BaseTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using ShortNoticeList.Model;
using ShortNoticeList.ViewModel;
using ShortNoticeList.Presentation;
using ShortNoticeList.Presentation.Utils;
using Cyvelix.WebApi.Client.Resources;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using CalbeVo.Extensions;

namespace ShortNoticeList.Uc
{
	/// <summary>
	/// Both templates are plain properties with no default, so an unset one comes back as a null
	/// template.
	/// </summary>
	public class ActeTemplateSelector : DataTemplateSelector
	{
		public DataTemplate BaseTemplate
		{
			get;
			set;
		}

		public DataTemplate ColorTemplate
		{
			get;
			set;
		}

		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			if (item is ColorViewModel)
			{
				return ColorTemplate;
			}
			else
			{
				return BaseTemplate;
			}
		}
	}
}
