using System;
using System.Collections.Generic;
using PeltaTro.Sms;

namespace OblaDor.Sms.Presentation.ViewModel
{
    /// <summary>
    /// One selectable entry for each message status, in the order of EMessageStatus; the history
    /// shows the messages whose status is selected.
    /// </summary>
    public class SelectableStatusList : List<SelectableStatus>
    {
        public SelectableStatusList()
        {
            foreach (EMessageStatus status in Enum.GetValues(typeof(EMessageStatus)))
            {
                Add(new SelectableStatus { Status = status });
            }
        }
    }
}
