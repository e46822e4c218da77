/*
 * Picks the row style for an area in the process history from the status of its process, with
 * several statuses sharing one style. An item that is not an AreaResource, or any status not
 * listed, falls back to the error style, so that style acts as the default.
 */
using System.Windows;
using System.Windows.Controls;
using ShortNoticeList.Model;

namespace ShortNoticeList.Uc
{
    public class ProcessHistoryStyleSelector : StyleSelector
    {
		/// <summary>
		/// None of the six styles has a default, so an unset one makes SelectStyle return null.
		/// </summary>
		public Style ProcessHistoryInitiatedStyle { get; set; }
		public Style ProcessHistoryWaitingForAnswersStyle { get; set; }
		public Style ProcessHistoryCancelledStyle { get; set; }
		public Style ProcessHistoryFinishedStyle { get; set; }
		public Style ProcessHistoryOutOfDateStyle { get; set; }
		public Style ProcessHistoryErrorStyle { get; set; }
		public override Style SelectStyle(object item, DependencyObject container)
        {
            if (item is AreaResource)
            {
                AreaResource area = item as AreaResource;
				// Initiated, Ready and Sending share the initiated style, and Stopped shares the
				// cancelled style with Cancelled.
				switch (area.Process.Status)
				{
					case PeltaTro.OblaDor.EAreaProcessStatus.Initiated:
					case PeltaTro.OblaDor.EAreaProcessStatus.Ready:
					case PeltaTro.OblaDor.EAreaProcessStatus.Sending:
						return this.ProcessHistoryInitiatedStyle;
					case PeltaTro.OblaDor.EAreaProcessStatus.Sent:
						return this.ProcessHistoryWaitingForAnswersStyle;
					case PeltaTro.OblaDor.EAreaProcessStatus.Stopped:
					case PeltaTro.OblaDor.EAreaProcessStatus.Cancelled:
						return this.ProcessHistoryCancelledStyle;
					case PeltaTro.OblaDor.EAreaProcessStatus.Completed:
						return this.ProcessHistoryFinishedStyle;
					case PeltaTro.OblaDor.EAreaProcessStatus.OutOfTime:
						return this.ProcessHistoryOutOfDateStyle;
					case PeltaTro.OblaDor.EAreaProcessStatus.Error:
					case PeltaTro.OblaDor.EAreaProcessStatus.SendingError:
					default:
						return this.ProcessHistoryErrorStyle;
				}
			}
            return this.ProcessHistoryErrorStyle;
		}
    }
}
