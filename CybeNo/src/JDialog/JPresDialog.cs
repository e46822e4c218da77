/*
 * Implements IJDialog by forwarding to MessageControlManager and translating between the COM enums
 * and MsgResponse, in both directions. ShowJDialog converts buttons and the default choice, shows
 * the dialog and maps the reply back. ShowCloseCyvelixDialog also hands the manager a callback.
 * Depending on the event, that callback either sends a contact email, fetching the licence once
 * through the cabinet service, or opens a fixed web page. The proxy configuration is looked up
 * lazily and feeds both the cabinet service and the licence fetch.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using CalbeVo.Diagnostic;
using CalbeVo.Helpers;
using CalbeVo.Net;
using Cyvelix.Presentation.Controls;
using Cyvelix.Presentation.Managers;
using Cyvelix.WebApi.Client;
using Cyvelix.WebApi.Client.Services.Cyvelix;

using static Cyvelix.Presentation.Managers.MessageControlManager;

namespace CybeNo.JDialog
{
	public class JPresDialog : IJDialog
	{
        /// <summary>
        /// Stays null if ProxyConfiguration was null when the constructor ran.
        /// </summary>
        ICabinetService _cabinetService = null;
        IProxyConfiguration _proxyConfiguration = null;

        /// <summary>
        /// Looked up on first access and then cached. If ServiceFinder throws, the field stays null
        /// and the next access tries again.
        /// </summary>
        IProxyConfiguration ProxyConfiguration {
            get {
                if (_proxyConfiguration == null) {
                    try {
                        // A missing OBLADOR entry does not throw; it gives a configuration
                        // whose Uri is null.
                        var smart = new ServiceFinder().FindFromCyvelixData("OBLADOR");
                        _proxyConfiguration = new OblaDorProxyConfiguration() { Uri = smart?.Uri };
                    } catch { }
                }
                return _proxyConfiguration;
            }
        }
        /// <summary>
        /// Null until the first fetch in the email path; later emails reuse the cached value.
        /// </summary>
        string Licence { get; set; }

        /// <summary>
        /// Null when the service locator fails, which is why every use goes through ?.
        /// </summary>
        ILogManager _logger = null;
        /// <summary>
        /// Recipients of the contact email sent from the close dialog.
        /// </summary>
        string[] recipientEmails = new string[] { "sales@vendor.example" };

        /// <summary>
        /// Errors from the service locator are swallowed, so construction does not fail for lack of
        /// a logger; reading ProxyConfiguration here triggers its first lookup.
        /// </summary>
        public JPresDialog()
        {
            try {
                _logger = CommonServiceLocator.ServiceLocator.Current.GetInstance<ILogManager>();
            } catch { }
            if (ProxyConfiguration != null)
                _cabinetService = new CabinetService(ProxyConfiguration, new RestClient() as IRestClient, CyvelixLogManager.CurrentContext as ILogManager);
        }

        /// <summary>
        /// Method asked by ICyvelixService.
        /// </summary>
        public JDialogResult ShowJDialog(IntPtr ParentHandle, string Title, string Message, JDialogButtons Buttons, JDialogType MessageType, JDialogResult DefaultButton = JDialogResult.None)
        {
            MsgResponse msgResult;
            JDialogResult result;
            try {
                // The cast to MsgType works by number, so JDialogType.T_INFO (3) becomes the
                // MsgType whose value is 3.
                msgResult = Cyvelix.Presentation.Managers.MessageControlManager.ShowJDialog(ParentHandle, Title, Message, (MsgType)MessageType, GetButtonsArray(Buttons), GetMsgResponse(DefaultButton));
                result = GetJDialogResponse(msgResult);
            } catch (Exception ex) {
                _logger?.Error("JPresDialog - ShowJDialog", ex);
                result = JDialogResult.None;
            }

            return result;
        }

        /// <summary>
        /// Method asked by ICyvelixService.
        /// </summary>
        public JDialogResult ShowCloseCyvelixDialog(IntPtr ParentHandle, DelegateOnEmailSentEventHandler OnEmail)
        {
            // Unlike ShowJDialog there is no try here, so an exception from the manager reaches
            // the caller.
            MsgResponse msgResult = Cyvelix.Presentation.Managers.MessageControlManager.ShowCloseCyvelixDialog(ParentHandle, new DelegateOnAskInformationEventHandler((o, e) => {
                //on mail
                if (e.WebSite == false) {
                    // get licence
                    if (Licence == null)
                        if (ProxyConfiguration != null)
                            Licence = SyncAsyncHelper.RunSync(() => this._cabinetService.GetLicenceAsync());

                    Email email = new Email(true);
                    foreach (string src in recipientEmails) {
                        email.AddRecipientTo(src);
                    }

                    var result = email.SendWithPopup($"[Cyvelix BACKUP] - {Licence}", $"Je souhaite être recontacté pour avoir plus d'information sur Cyvelix Back-Up");
                    // 0 reports success. -3 gets a fixed message asking the user to set up the
                    // mail client, and any other value reports email.GetLastError().
                    if (result == 0) {
                        //Success
                        OnEmail?.Invoke(this, new OnEmailSentEventArgs() { Success = true });
                    }
                    else {
                        OnEmail?.Invoke(this, new OnEmailSentEventArgs() {
                            Success = false,
                            ErrorMessage = (result == -3) ? "Merci de paramétrer votre client de messagerie" : email.GetLastError()
                        });
                    }
                    // Returning here keeps the email path from also opening the web page.
                    return;
                }

                //go to website
                try {
                    // A failure to open the page is ignored, so the dialog result is still
                    // returned.
                    Process.Start("https://www.vendor.example/backup/");
                } catch { }
            }));

            // The close dialog's reply is mapped the same way as in ShowJDialog.
            return GetJDialogResponse(msgResult);
        }

        #region Echange des enums

        /// <summary>
        /// List order is button order: YesNoCancel, for example, gives YES, NO, CANCEL. A value not
        /// listed gives an empty array.
        /// </summary>
        MsgResponse[] GetButtonsArray(JDialogButtons buttons)
        {
            List<MsgResponse> setLst = new List<MsgResponse>();
            switch (buttons) {
                case JDialogButtons.AbortRetryIgnore:
                    setLst.AddRange(new List<MsgResponse>() {
                        MsgResponse.ABORT,
                        MsgResponse.RETRY,
                        MsgResponse.IGNORE
                    });
                    break;

                case JDialogButtons.YesNoCancel:
                    setLst.AddRange(new List<MsgResponse>() {
                        MsgResponse.YES,
                        MsgResponse.NO,
                        MsgResponse.CANCEL
                    });
                    break;

                case JDialogButtons.OKCancel:
                    setLst.AddRange(new List<MsgResponse>() {
                        MsgResponse.OK,
                        MsgResponse.CANCEL
                    });
                    break;

                case JDialogButtons.RetryCancel:
                    setLst.AddRange(new List<MsgResponse>() {
                        MsgResponse.RETRY,
                        MsgResponse.CANCEL
                    });
                    break;

                case JDialogButtons.YesNo:
                    setLst.AddRange(new List<MsgResponse>() {
                        MsgResponse.YES,
                        MsgResponse.NO
                    });
                    break;

                case JDialogButtons.OK:
                    setLst.AddRange(new List<MsgResponse>() {
                        MsgResponse.OK
                    });
                    break;
            }

            return setLst.ToArray();
        }

        /// <summary>
        /// Any MsgResponse not listed leaves the result as None.
        /// </summary>
        JDialogResult GetJDialogResponse(MsgResponse response)
        {
            JDialogResult result = JDialogResult.None;
            switch (response) {
                case MsgResponse.ABORT:
                    result = JDialogResult.Abort;
                    break;
                case MsgResponse.CANCEL:
                    result = JDialogResult.Cancel;
                    break;
                case MsgResponse.IGNORE:
                    result = JDialogResult.Ignore;
                    break;
                case MsgResponse.NO:
                    result = JDialogResult.No;
                    break;
                case MsgResponse.OK:
                    result = JDialogResult.OK;
                    break;
                case MsgResponse.RETRY:
                    result = JDialogResult.Retry;
                    break;
                case MsgResponse.YES:
                    result = JDialogResult.Yes;
                    break;
            }

            return result;
        }

        MsgResponse GetMsgResponse(JDialogResult result)
        {
            // This is the zero value of MsgResponse, returned for None or for any value without a
            // case.
            MsgResponse response = new MsgResponse();
            switch (result) {
                case JDialogResult.Abort:
                    return MsgResponse.ABORT;
                case JDialogResult.Cancel:
                    return MsgResponse.CANCEL;
                case JDialogResult.Ignore:
                    return MsgResponse.IGNORE;
                case JDialogResult.No:
                    return MsgResponse.NO;
                case JDialogResult.OK:
                    return MsgResponse.OK;
                case JDialogResult.Retry:
                    return MsgResponse.RETRY;
                case JDialogResult.Yes:
                    return MsgResponse.YES;
            }

            return response;
        }

        #endregion Echange des enums
    }
}
