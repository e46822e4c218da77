/*
 * Event argument types for recall screens. Each one only carries the data its event needs: a
 * month, an edited or deleted settings row, a running flag, new recall settings or a selection
 * state. None has behaviour of its own.
 */
using System;
using Cyvelix.Presentation.Interface.Command;
using Cyvelix.Presentation.Interface;
using OblaDor.Sms.Presentation.Lib;
using OblaDor.Sms.Framework;
using Cyvelix.Presentation.Lib;
using Telerik.Windows.Data;
using PeltaTro.OblaDor;
using PeltaTro.Session;
using CalbeVo.Job;
using Cyvelix.Presentation.Converters;
using PeltaTro.Extensions;
using OblaDor.Sms.XClient.Service;
using PeltaTro.Security;
using PeltaTro.Exceptions;
using System.Windows;
using CommonServiceLocator;
using System.Windows.Threading;
using Cyvelix.Presentation.Converters.Recall;
using PeltaTro.Sms;
using OblaDor.Sms.Presentation;
using OblaDor.Sms.Presentation.ViewModel;

namespace OblaDor.Sms.Presentation
{
    public class OnShowDetailsByMonth : EventArgs
    {
        public DateTime Month { get; set; }
    }

    public class OnShowSettings : EventArgs
    {
    }

    public class OnStartEditSettings : EventArgs
    {
        public EditableRecallContactPointViewModel EditingRow { get; set; }
    }

    public class OnEndEditSettings : EventArgs
    {
        public EditableRecallContactPointViewModel EditingRow { get; set; }
    }

    public class OnDeleteSettings : EventArgs
    {
        /// <summary>
        /// The response callback travels with the row, so a handler gets both from the event
        /// itself.
        /// </summary>
        public DelegateOnAskYesNoResponseHandler ResponseCallback { get; set; }
        public EditableRecallContactPointViewModel DeletingRow { get; set; }
    }

    public class OnRemoveRecallContactPoints : EventArgs
    {
        /// <summary>
        /// Running is a plain settable flag; how it is set and read is left to the sender and
        /// handlers of the event.
        /// </summary>
        public bool Running { get; set; }
    }

    public class OnCreateRecallContactPoints : EventArgs
    {
        public bool Running { get; set; }
    }

    public class OnCancelRecalls : EventArgs
    {
        public bool Running { get; set; }
    }

    public class OnRecallSettingsChanged : EventArgs
    {
        public RecallSettings RecallSettings { get; set; }
    }

    public class OnProcessEntrySelectionChanged : EventArgs
    {
        /// <summary>
        /// Nullable, so null is a third state next to true and false.
        /// </summary>
        public bool? SelectionState { get; set; }
    }
}
