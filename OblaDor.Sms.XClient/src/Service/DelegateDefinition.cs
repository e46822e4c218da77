/*
 * Declares the callback signatures for the service layer's events, one delegate type per event,
 * each taking an object sender and one argument. All but one take an argument type whose name ends
 * in EventArgs; the contact-selection delegate takes a Contact instead. Most come in pairs: a
 * request delegate and a matching Response delegate whose argument type ends in ResponseEventArgs.
 * There are fifteen such pairs, covering operations such as logon, sending an SMS, and saving,
 * editing or deleting a model. Each is a distinct delegate type, so a method attached to an event
 * declared with one must match that exact signature.
 */
using OblaDor.Sms.XClient.Information;

namespace OblaDor.Sms.XClient.Service
{
    /// <summary>
    /// The sender is typed as object, so a handler must cast it to reach the instance that raised
    /// the event.
    /// </summary>
    public delegate void DelegateOnConnectionLostHandler(object sender, OnConnectionLostEventArgs e);

    /// <summary>
    /// Unlike every other delegate here, the second parameter is the Contact itself rather than an
    /// EventArgs-named wrapper. Handlers get the selected contact directly, and passing any extra
    /// data would mean changing this signature and every handler bound to it.
    /// </summary>
    public delegate void DelegateOnContactSelectionChangedHandler(object sender, Contact c);

    public delegate void DelegateOnContactsBroadcastListChangedHandler(object sender, OnContactsBroadcastListChangedEventArgs e);

    /// <summary>
    /// Start of the request/Response pattern: this request delegate is matched by the Response
    /// delegate declared next, and each has its own argument type.
    /// </summary>
    public delegate void DelegateOnCreateNewModelHandler(object sender, OnCreateNewModelEventArgs e);

    public delegate void DelegateOnCreateNewModelResponseHandler(object sender, OnCreateNewModelResponseEventArgs e);

    public delegate void DelegateOnDeleteModelHandler(object sender, OnDeleteModelEventArgs e);

    public delegate void DelegateOnDeleteModelResponseHandler(object sender, OnDeleteModelResponseEventArgs e);

    public delegate void DelegateOnEditModelHandler(object sender, OnEditModelEventArgs e);

    public delegate void DelegateOnEditModelResponseHandler(object sender, OnEditModelResponseEventArgs e);

    public delegate void DelegateOnGetHistoryHandler(object sender, OnGetHistoryEventArgs e);

    public delegate void DelegateOnGetHistoryResponseHandler(object sender, OnGetHistoryResponseEventArgs e);

    public delegate void DelegateOnGetMessageInfoHandler(object sender, OnGetMessageInfoEventArgs e);

    public delegate void DelegateOnGetMessageInfoResponseHandler(object sender, OnGetMessageInfoResponseEventArgs e);

    public delegate void DelegateOnInsertContactToBroadcastHandler(object sender, OnInsertContactToBroadcastEventArgs e);

    public delegate void DelegateOnLaunchStatusChangedHandler(object sender, OnLaunchStatusChangedEventArgs e);

    public delegate void DelegateOnLoadFusionFieldsHandler(object sender, OnLoadFusionFieldsEventArgs e);

    public delegate void DelegateOnLoadFusionFieldsResponseHandler(object sender, OnLoadFusionFieldsResponseEventArgs e);

    public delegate void DelegateOnLogonHandler(object sender, OnLogonEventArgs e);

    public delegate void DelegateOnLogonResponseHandler(object sender, OnLogonResponseEventArgs e);

    public delegate void DelegateOnModelsChangedHandler(object sender, OnModelsChangedEventArgs e);

    public delegate void DelegateOnNewMessageHandler(object sender, OnNewMessageEventArgs e);

    public delegate void DelegateOnNavigateToUrlDocumentLoadedHandler(object sender, OnNavigateToUrlDocumentLoadedEventArgs e);

    public delegate void DelegateOnNavigateToUrlHandler(object sender, OnNavigateToUrlEventArgs e);

    public delegate void DelegateOnNetworkConfigurationFailedHandler(object sender, OnNetworkConfigurationFailedEventArgs e);

    public delegate void DelegateOnNetworkConfigurationSuccessfulHandler(object sender, OnNetworkConfigurationSuccessfulEventArgs e);

    /// <summary>
    /// This is the one name here that ends in EventHandler rather than Handler, so references must
    /// use it exactly as written.
    /// </summary>
    public delegate void DelegateOnPractitionerSettingsChangedEventHandler(object sender, OnPractitionerSettingsChangedEventArgs e);

    public delegate void DelegateOnProgramInitializedHandler(object sender, OnProgramInitializedEventArgs e);

    public delegate void DelegateOnReceiverContextChangedHandler(object sender, OnReceiverContextChangedEventArgs e);

    public delegate void DelegateOnReceiversListChangedHandler(object sender, OnReceiversListChangedEventArgs e);

    public delegate void DelegateOnRefreshModelExampleHandler(object sender, OnRefreshModelExampleEventArgs e);

    public delegate void DelegateOnRefreshModelExampleResponseHandler(object sender, OnRefreshModelExampleResponseEventArgs e);

    /// <summary>
    /// The request argument type here is OnOnSaveDefaultModelsEventArgs, with the On prefix twice,
    /// while its Response partner uses OnSaveDefaultModelsResponseEventArgs. Handlers must name
    /// both types as they stand.
    /// </summary>
    public delegate void DelegateOnSaveDefaultModelsHandler(object sender, OnOnSaveDefaultModelsEventArgs e);

    public delegate void DelegateOnSaveDefaultModelsResponseHandler(object sender, OnSaveDefaultModelsResponseEventArgs e);

    public delegate void DelegateOnSaveModelHandler(object sender, OnSaveModelEventArgs e);

    public delegate void DelegateOnSaveModelResponseHandler(object sender, OnSaveModelResponseEventArgs e);

    public delegate void DelegateOnSendBroadcastSmsHandler(object sender, OnSendBroadcastSmsEventArgs e);

    public delegate void DelegateOnSendBroadcastSmsResponseHandler(object sender, OnSendBroadcastSmsResponseEventArgs e);

    public delegate void DelegateOnSendSmsHandler(object sender, OnSendSmsEventArgs e);

    public delegate void DelegateOnSendSmsResponseHandler(object sender, OnSendSmsResponseEventArgs e);

    public delegate void DelegateOnSenderContextChangedHandler(object sender, OnSenderContextChangedEventArgs e);

    public delegate void DelegateOnSenderMessageListChangedHandler(object sender, OnSenderMessageListChangedEventArgs e);

    public delegate void DelegateOnSenderSettingsChangedHandler(object sender, OnSenderSettingsChangedEventArgs e);

    public delegate void DelegateOnShowContactHistoryHandler(object sender, OnShowContactHistoryEventArgs e);

    public delegate void DelegateOnShowFooHandler(object sender, OnShowFooEventArgs e);

    public delegate void DelegateOnShowFooResponseHandler(object sender, OnShowFooResponseEventArgs e);

    public delegate void DelegateOnShutdownHandler(object sender, OnShutdownEventArgs e);

    public delegate void DelegateOnSolveContactConflictsHandler(object sender, OnSolveContactConflictsEventArgs e);

    public delegate void DelegateOnSolveContactConflictsResponseHandler(object sender, OnSolveContactConflictsResponseEventArgs e);

    public delegate void DelegateOnWebInformationChangedHandler(object sender, OnWebInformationChangedEventArgs e);

    /// <summary>
    /// These last two delegates start with DelegatePrepare rather than DelegateOn, so a search by
    /// the DelegateOn prefix misses this request/Response pair.
    /// </summary>
    public delegate void DelegatePrepareSenderBeforeShowMessengerHandler(object sender, PrepareSenderBeforeShowMessengerEventArgs e);

    public delegate void DelegatePrepareSenderBeforeShowMessengerResponseHandler(object sender, PrepareSenderBeforeShowMessengerResponseEventArgs e);
}
