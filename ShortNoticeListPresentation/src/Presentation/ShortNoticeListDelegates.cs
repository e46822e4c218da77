using System;
using PeltaTro.Sms;
using ShortNoticeList.Model;

namespace ShortNoticeList
{
    // Callbacks of the short-notice list: those the API hands back to its caller and those its
    // view models and messages carry. The arguments are those their callers pass.

    /// <summary>
    /// After an entry is added or updated: true when stored, false on failure, null when the
    /// editor was left without change; the entry as stored.
    /// </summary>
    public delegate void DelegateAddOrUpdateEntryResponseEventHandler(bool? doneSuccessfully, EntryResource upToDateEntry);

    public delegate void DelegateDeleteEntryResponseEventHandler(bool success, string errorMessage);

    public delegate void DelegateSetAppointmentToEntryResponseEventHandler(bool success, string errorMessage);

    public delegate void DelegateGetAreaProcessByAppointmentEventHandler(bool success, int areaId, string errorMessage);

    public delegate void DelegateCancelAppointmentAndCreateProcessAreaEventHandler(bool success, AreaResource area, string errorMessage);

    public delegate void DelegateGetSmsConfigurationResponseEventHandler(bool success, RemindConfiguration configuration, string errorMessage);

    public delegate void DelegateGetSmsAccountResponseEventHandler(bool success, Account account, string errorMessage);

    /// <summary>
    /// The entry chosen in the list in selection mode.
    /// </summary>
    public delegate void DelegateSelectEntryResponseEventHandler(EntryResource selectedEntry);

    /// <summary>
    /// The answer to a yes/no question: true for yes.
    /// </summary>
    public delegate void DelegateMessageBoxEventHandler(bool isYes);

    /// <summary>
    /// Asks the view showing the sender to close, with the dialog result.
    /// </summary>
    public delegate void DelegateCloseableEventHandler(object sender, bool? dialogResult);

    /// <summary>
    /// The action run when a footer link is clicked.
    /// </summary>
    public delegate void DelegateRouteMethodHandler();
}
