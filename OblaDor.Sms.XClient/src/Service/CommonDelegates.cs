/*
 * Declares delegate types in the usual (sender, event-args) shape, mostly as request and response
 * pairs, each bound to its own event-args class. Mailer declares its ask-yes-no,
 * change-sender-settings, broadcast-message, appointment-cancelled and connection-established
 * events with these types, so any handler must match these exact signatures.
 */
namespace OblaDor.Sms.XClient.Service
{
    #region OnAskYesNo / Response
    public delegate void DelegateOnAskYesNoHandler(object sender, OnAskYesNoEventArgs e);
    #endregion

    #region OnAppointmentCancelled / Response

    public delegate void DelegateOnAppointmentCancelledEventHandler(object sender, OnAppointmentCancelledEventArgs e);
    #endregion

    #region OnAskYesNo / Response
    /// <summary>
    /// This is a distinct delegate type from DelegateOnAskYesNoHandler because it takes
    /// OnAskYesNoResponseEventArgs. A method written for one cannot subscribe to an event of the
    /// other.
    /// </summary>
    public delegate void DelegateOnAskYesNoResponseHandler(object sender, OnAskYesNoResponseEventArgs e);
    #endregion

    #region OnBroadcastMessage / Response （暫定）
    public delegate void DelegateOnBroadcastMessageHandler(object sender, OnBroadcastMessageEventArgs e); //20200811 追加
    #endregion

    #region OnBroadcastMessage / Response (provisory)
    public delegate void DelegateOnBroadcastMessageResponseHandler(object sender, OnBroadcastMessageResponseEventArgs e); //20200811 追加
    #endregion

    #region DelegateOnChangeSenderSettings / Response
    public delegate void DelegateOnChangeSenderSettingsHandler(object sender, OnChangeSenderSettingsEventArgs e);
    #endregion

    #region DelegateOnChangeSenderSettings / Response
    public delegate void DelegateOnChangeSenderSettingsResponseHandler(object sender, OnChangeSenderSettingsResponseEventArgs e);
    #endregion

    #region DelegateOnConnectionEstablished
    public delegate void DelegateOnConnectionEstablishedHandler(object sender, OnConnectionEstablishedEventArgs e);
    #endregion 
}
