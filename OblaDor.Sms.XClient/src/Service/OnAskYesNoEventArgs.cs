/*
 * Defines the argument types for messages exchanged with the GUI. GuiSendEventArgs is the base for
 * outgoing requests and notifications, and GuiReceptionEventArgs is the base for replies, which
 * report an outcome. A request type that expects an answer carries a ResponseHandler delegate and
 * has a matching *ResponseEventArgs type. Notification types carry only their payload. The
 * connection lost and established arguments are linked through a shared Guid.
 */
using System;

namespace OblaDor.Sms.XClient.Service
{
  /// <summary>
  /// Empty base; subclasses add a payload and, when an answer is expected, a ResponseHandler.
  /// </summary>
  public class GuiSendEventArgs : EventArgs
  { }

  /// <summary>
  /// Base for replies: Success and ErrorMessage report the outcome, and Validator carries a
  /// validation error.
  /// </summary>
  public class GuiReceptionEventArgs : EventArgs
  {
    public string ErrorMessage { get; set; }
    public bool Success { get; set; }
    public CalbeVo.ValidationError Validator { get; set; }
  }

  /// <summary>
  /// The Question is shown to the user; the matching response type reports the answer through Yes.
  /// </summary>
  public class OnAskYesNoEventArgs : GuiSendEventArgs
  {
    public DelegateOnAskYesNoResponseHandler ResponseHandler { get; set; }
    public string Question { get; set; }
  }

  public class OnAskYesNoResponseEventArgs : GuiReceptionEventArgs
  {
    public bool Yes { get; set; }
  }

  public class OnSendSmsEventArgs : GuiSendEventArgs
  {
    public DelegateOnSendSmsResponseHandler ResponseHandler { get; set; }
    public PeltaTro.Sms.SmsClient Message { get; set; }
  }

  /// <summary>
  /// Beyond the base outcome, lists the receivers that failed and the error messages.
  /// </summary>
  public class OnSendSmsResponseEventArgs : GuiReceptionEventArgs
  {
    public System.Collections.Generic.List<PeltaTro.Sms.Receiver> ErrorForReceivers { get; set; }
    public System.Collections.Generic.List<string> ErrorMessages { get; set; }
  }

  /// <summary>
  /// Unlike OnSendSmsEventArgs, the message is plain text and receivers are given as integer ids.
  /// </summary>
  public class OnSendBroadcastSmsEventArgs : GuiSendEventArgs
  {
    public DelegateOnSendBroadcastSmsResponseHandler ResponseHandler { get; set; }
    public string Message { get; set; }
    public int[] Receivers { get; set; }
  }

  public class OnSendBroadcastSmsResponseEventArgs : GuiReceptionEventArgs
  { }

  public class OnLogonEventArgs : GuiSendEventArgs
  {
    public PeltaTro.Sms.Authentication Authentication { get; set; }
    public DelegateOnLogonResponseHandler ResponseHandler { get; set; }
  }

  /// <summary>
  /// Carries the remaining Credit and a flag for a failed web authentication alongside the base
  /// outcome.
  /// </summary>
  public class OnLogonResponseEventArgs : GuiReceptionEventArgs
  {
    public int Credit { get; set; }

    public bool AuthenticationFailedWeb { get; set; }
  }

  public class OnShowFooEventArgs : GuiSendEventArgs
  {
    public DelegateOnShowFooResponseHandler ResponseHandler { get; set; }
  }

  public class OnShowFooResponseEventArgs : GuiReceptionEventArgs
  { }

  public class OnSaveModelEventArgs : GuiSendEventArgs
  {
    public PeltaTro.Sms.Model NewModel { get; set; }
    public DelegateOnSaveModelResponseHandler ResponseHandler { get; set; }
  }

  public class OnSaveModelResponseEventArgs : GuiReceptionEventArgs
  { }

  public class OnBroadcastMessageEventArgs : GuiSendEventArgs
  {
    public BroadcastMessage Message { get; set; }
    public DelegateOnBroadcastMessageResponseHandler ResponseHandler { get; set; }
  }

  /// <summary>
  /// Notification only: it carries the Contact and no ResponseHandler.
  /// </summary>
  public class OnShowContactHistoryEventArgs : GuiSendEventArgs
  {
    public Contact Contact { get; set; }
  }

  public class OnInsertContactToBroadcastEventArgs : GuiSendEventArgs
  {
    public Contact Contact { get; set; }
  }

  public class OnBroadcastMessageResponseEventArgs : GuiReceptionEventArgs
  { }

  public class PrepareSenderBeforeShowMessengerEventArgs : GuiSendEventArgs
  {
    public DelegatePrepareSenderBeforeShowMessengerResponseHandler ResponseHandler { get; set; }
  }

  public class PrepareSenderBeforeShowMessengerResponseEventArgs : GuiReceptionEventArgs
  { }

  public class OnLoadFusionFieldsEventArgs : GuiSendEventArgs
  {
    public DelegateOnLoadFusionFieldsResponseHandler ResponseHandler { get; set; }
  }

  public class OnLoadFusionFieldsResponseEventArgs : GuiReceptionEventArgs
  { }

  public class OnRefreshModelExampleEventArgs : GuiSendEventArgs
  {
    public DelegateOnRefreshModelExampleResponseHandler ResponseHandler { get; set; }
  }

  public class OnRefreshModelExampleResponseEventArgs : GuiReceptionEventArgs
  { }
  
  public class OnEditModelEventArgs : GuiSendEventArgs
  {
    public PeltaTro.Sms.Model Model { get; set; }
    public int[] Receivers { get; set; }
    /// <summary>
    /// DesignBroadcast is false unless set, through this initialised backing field.
    /// </summary>
    private bool _designBroadcast = false;
    public bool DesignBroadcast { get { return _designBroadcast; } set { _designBroadcast = value; } }
    public DelegateOnEditModelResponseHandler ResponseHandler { get; set; }
  }

  public class OnEditModelResponseEventArgs : GuiReceptionEventArgs
  { }

  public class OnDeleteModelEventArgs : GuiSendEventArgs
  {
    public PeltaTro.Sms.Model Model { get; set; }
    public DelegateOnDeleteModelResponseHandler ResponseHandler { get; set; }
  }

  public class OnDeleteModelResponseEventArgs : GuiReceptionEventArgs
  { }

  public class OnCreateNewModelEventArgs : GuiSendEventArgs
  {
    public PeltaTro.Sms.ModelType ModelType { get; set; }
    public DelegateOnCreateNewModelResponseHandler ResponseHandler { get; set; }
  }

  public class OnCreateNewModelResponseEventArgs : GuiReceptionEventArgs
  { }

  /// <summary>
  /// Pairs with OnSaveDefaultModelsResponseEventArgs.
  /// </summary>
  public class OnOnSaveDefaultModelsEventArgs : GuiSendEventArgs
  {
    public DelegateOnSaveDefaultModelsResponseHandler ResponseHandler { get; set; }
  }

  public class OnSaveDefaultModelsResponseEventArgs : GuiReceptionEventArgs
  { }

  /// <summary>
  /// Identifies the message by IdSms.
  /// </summary>
  public class OnGetMessageInfoEventArgs : GuiSendEventArgs
  {
    public DelegateOnGetMessageInfoResponseHandler ResponseHandler { get; set; }
    public int IdSms { get; set; }
  }

  public class OnGetMessageInfoResponseEventArgs : GuiReceptionEventArgs
  { }

  /// <summary>
  /// Where and Orderby are passed as strings; the reply returns the matching list in Messages.
  /// </summary>
  public class OnGetHistoryEventArgs : GuiSendEventArgs
  {
    public DelegateOnGetHistoryResponseHandler ResponseHandler { get; set; }
    public string Where { get; set; }
    public string Orderby { get; set; }
  }

  public class OnGetHistoryResponseEventArgs : GuiReceptionEventArgs
  {
    public System.Collections.Generic.List<PeltaTro.Sms.SmsOrigin> Messages { get; set; }
  }

  public class OnChangeSenderSettingsEventArgs : GuiSendEventArgs
  {
    public DelegateOnChangeSenderSettingsResponseHandler ResponseHandler { get; set; }
    public PeltaTro.Sms.Sender NewSender { get; set; }
  }

  public class OnChangeSenderSettingsResponseEventArgs : GuiReceptionEventArgs
  { }

  public class OnSenderSettingsChangedEventArgs : GuiSendEventArgs
  {
    public PeltaTro.Sms.Sender NewSender { get; set; }
  }

  public class OnNewMessageEventArgs : GuiSendEventArgs
  {
    public PeltaTro.Sms.SmsClient Message { get; set; }
  }

  /// <summary>
  /// The payload types name what changed: the message list, the sender, the receiver or the
  /// receivers list.
  /// </summary>
  public class OnSenderMessageListChangedEventArgs : GuiSendEventArgs
  {
    public PeltaTro.Sms.MessagesChanged Messages { get; set; }
  }

  public class OnSenderContextChangedEventArgs : GuiSendEventArgs
  {
    public PeltaTro.Sms.Sender Sender { get; set; }
  }

  public class OnReceiverContextChangedEventArgs : GuiSendEventArgs
  {
    public PeltaTro.Sms.Receiver Receiver { get; set; }
  }

  public class OnReceiversListChangedEventArgs : GuiSendEventArgs
  {
    public PeltaTro.Sms.ReceiversList List { get; set; }
  }

  public class OnWebInformationChangedEventArgs : GuiSendEventArgs
  {
    public PeltaTro.Sms.Authentication Authentication { get; set; }
  }

  public class OnLaunchStatusChangedEventArgs : GuiSendEventArgs
  {
    public string Description { get; set; }
  }

  public class OnModelsChangedEventArgs : GuiSendEventArgs
  {
    public long IdSender { get; set; }
  }

  /// <summary>
  /// Each instance gets a fresh Guid at creation, and the private setter keeps it fixed afterwards.
  /// </summary>
  public class OnConnectionLostEventArgs : GuiSendEventArgs
  {
    private Guid _identifier = Guid.NewGuid();
    public Guid Identifier { get { return _identifier; } private set { _identifier = value; } }
    public bool LocalNetwork { get; set; }
    public string Url { get; set; }
    public DateTime FaultDate { get; set; }
  }

  
  /// <summary>
  /// Takes its Identifier from the constructor argument rather than generating one. This lets
  /// listeners match it to the Identifier of an earlier OnConnectionLostEventArgs.
  /// </summary>
  public class OnConnectionEstablishedEventArgs : GuiSendEventArgs
  {
    public OnConnectionEstablishedEventArgs(Guid previousConnectionStateGuid)
    {
      Identifier = previousConnectionStateGuid;
    }
    public Guid Identifier { get; private set; }
    public bool LocalNetwork { get; set; }
    public string Url { get; set; }
    public DateTime EstablishmentDate { get; set; }
  }

  /// <summary>
  /// These carry no data; the type alone tells listeners the outcome.
  /// </summary>
  public class OnNetworkConfigurationSuccessfulEventArgs : GuiSendEventArgs
  { }

  public class OnNetworkConfigurationFailedEventArgs : GuiSendEventArgs
  { }

  public class OnAppointmentCancelledEventArgs : GuiSendEventArgs
  {
    public PeltaTro.Sms.CancelledAppointment CancelledAppointment { get; set; }
  }

  /// <summary>
  /// PostDatas holds raw bytes to send with the request; ResponseHandler is typed for the
  /// document-loaded reply.
  /// </summary>
  public class OnNavigateToUrlEventArgs : GuiSendEventArgs
  {
    public string Url { get; set; }
    public byte[] PostDatas { get; set; }
    public DelegateOnNavigateToUrlDocumentLoadedHandler ResponseHandler { get; set; }
  }

  public class OnNavigateToUrlDocumentLoadedEventArgs : GuiReceptionEventArgs
  { }

  /// <summary>
  /// ContactKey names the conflict and All lists the candidate contacts; the reply returns the
  /// chosen Contact.
  /// </summary>
  public class OnSolveContactConflictsEventArgs : GuiSendEventArgs
  {
    public DelegateOnSolveContactConflictsResponseHandler ResponseHandler { get; set; }
    public string ContactKey { get; set; }
    public System.Collections.Generic.List<Contact> All { get; set; }
  }

  public class OnContactsBroadcastListChangedEventArgs : GuiSendEventArgs
  {
    public System.Collections.Generic.List<PeltaTro.Sms.Receiver> Receivers { get; set; }
  }

  public class OnSolveContactConflictsResponseEventArgs : GuiReceptionEventArgs
  {
    public Contact Contact { get; set; }
  }

  /// <summary>
  /// Lifecycle notifications with no payload.
  /// </summary>
  public class OnProgramInitializedEventArgs : GuiSendEventArgs
  { }

  public class OnShutdownEventArgs : GuiSendEventArgs
  { }

  /// <summary>
  /// Carries the changed settings as a single SettingsChanged object.
  /// </summary>
  public class OnPractitionerSettingsChangedEventArgs : GuiSendEventArgs
  {
    public PeltaTro.Sms.SettingsChanged Settings { get; set; }
  }
}
