/*
 * Links the client to the server's "OblaDorProcessHub" for events about entries, areas and their
 * processes, SMS confirmations and cancellations, SMS credit and a callback patient list.
 * HandleServerEvents calls IOblaDorServerStateRelay or IOblaDorServerCommunicationRelay only when
 * the relay given to the constructor implements that interface. Outgoing calls come in two kinds.
 * The SMS methods await ConnectAsync(false) and throw when it returns false, while the process and
 * credit methods only read ConnectionState and throw unless it is CONNECTED. Both kinds wrap
 * invocation failures in OblaDorHubClientOperationException.
 */
using System;
using System.Threading.Tasks;
using CalbeVo.Diagnostic;
using CalbeVo.Net;
using PeltaTro;
using PeltaTro.OblaDor;
using Cyvelix.WebApi.Client.HubClients;
using Microsoft.AspNetCore.SignalR.Client;

namespace Cyvelix.WebApi.Client
{
    /// <summary>
    /// Same shape as CyvelixProxyConfiguration; Uri is null until assigned.
    /// </summary>
    public class OblaDorProxyConfiguration : IProxyConfiguration
    {
        public Uri Uri { get; set; }

        public OblaDorProxyConfiguration()
        {
        }

    }
    
    /// <summary>
    /// Client for "OblaDorProcessHub". Outgoing SMS methods open the connection if needed.
    /// Process and credit methods require an already connected hub.
    /// </summary>
    public class OblaDorHubClient : HubClient<IOblaDorServerRelay>, IOblaDorHubClient
    {
        #region Dispatch

        protected override string HubName => "OblaDorProcessHub";

        #endregion

        #region constructors

        public OblaDorHubClient(IOblaDorServerRelay relay, IProxyConfiguration configuration, IRestClient restClient, ILogManager logger)
            : base(relay, configuration, restClient, logger)
        {

        }

        #endregion

        /// <summary>
        /// Each handler checks which sub-interface the relay implements. A relay implementing
        /// neither IOblaDorServerStateRelay nor IOblaDorServerCommunicationRelay ignores
        /// the matching events. No exception is raised.
        /// </summary>
        protected override void HandleServerEvents()
        {
            // A null Relay also fails the is test, so entry events are dropped without error when
            // no relay is set.
            HubConnection.On<Entry>("OnEntryCreated", (entry) => 
                {
                    if (Relay is IOblaDorServerStateRelay)
                    { 
                        (Relay as IOblaDorServerStateRelay).OnEntryCreated(this, entry);
                    }
                }
            );
            
            HubConnection.On<Entry>("OnEntryUpdated", (entry) => 
                {
                    if (Relay is IOblaDorServerStateRelay)
                    { 
                        (Relay as IOblaDorServerStateRelay).OnEntryUpdated(this, entry);
                    }
                }
            );
            
            // Deletion carries only the entry's int id, not the Entry object.
            HubConnection.On<int>("OnEntryDeleted", (entryId) => 
                {
                    if (Relay is IOblaDorServerStateRelay)
                    { 
                        (Relay as IOblaDorServerStateRelay).OnEntryDeleted(this, entryId);
                    }
                }
            );            
            
            // The server event NewProcess maps to OnAreaCreated, which gets the Area and the
            // PersonBaseModel origin in the order received.
            HubConnection.On<Area, PersonBaseModel>("NewProcess", (area, origin) => 
                {
                    if (Relay is IOblaDorServerStateRelay)
                    { 
                        (Relay as IOblaDorServerStateRelay).OnAreaCreated(this, area, origin);
                    }
                }
            );
            
            // WarnUnableNewProcess is forwarded as OnWarnEmptyShortNoticeList; the third argument,
            // a Warning, is passed through unchanged.
            HubConnection.On<Area, PersonBaseModel, Warning>("WarnUnableNewProcess", (area, origin, warningKind) =>  
                {
                    if (Relay is IOblaDorServerStateRelay)
                    { 
                        (Relay as IOblaDorServerStateRelay).OnWarnEmptyShortNoticeList(this, area, origin, warningKind);
                    } 
                }
            );
            
            // Countdown updates name the area only by its int id and carry the remaining time as a
            // TimeSpan.
            HubConnection.On<int, TimeSpan>("UpdateCountDownProcess", (areaId, remainingTime) =>  
                {
                    if (Relay is IOblaDorServerStateRelay)
                    { 
                        (Relay as IOblaDorServerStateRelay).OnUpdateCountDownProcess(this, areaId, remainingTime);
                    }
                }
            );

            // Invite goes to the communication relay, not the state relay. The areaId is read from
            // the message but not passed on, so only the AreaProcessEntry reaches OnInvite.
            HubConnection.On<int, AreaProcessEntry>("Invite", (areaId, entry) => 
                {
                    if (Relay is IOblaDorServerCommunicationRelay)
                    { 
                        (Relay as IOblaDorServerCommunicationRelay).OnInvite(this, entry);
                    }
                }
            );


            // Updates to a whole AreaProcess and to a single AreaProcessEntry are separate events,
            // each sent to its own state relay method.
            HubConnection.On<AreaProcess>("UpdateAreaProcess", (processArea) => 
                {
                    if (Relay is IOblaDorServerStateRelay)
                    { 
                        (Relay as IOblaDorServerStateRelay).OnUpdateAreaProcess(this, processArea);
                    } 
                }
            );

            HubConnection.On<AreaProcessEntry>("UpdateAreaProcessEntry", (processEntry) => 
                {
                    if (Relay is IOblaDorServerStateRelay)
                    { 
                        (Relay as IOblaDorServerStateRelay).OnUpdateAreaProcessEntry(this, processEntry);
                    }
                }
            );
            
            // As with Invite, the area id is dropped and only the entry reaches
            // OnCancelInvitation.
            HubConnection.On<int, AreaProcessEntry>("CancelInvitation", (areaId, entry) => 
            {
                if (Relay is IOblaDorServerCommunicationRelay)
                { 
                    (Relay as IOblaDorServerCommunicationRelay).OnCancelInvitation(this, entry);
                }
            });
            
            // Credit changes arrive as a practitioner position and a credit value, in the same
            // order that SmsCreditUpdateAsync sends its own pair.
            HubConnection.On<int, int>("SmsCreditChanged", (practitionerPositon, credit) => 
                {
                    if (Relay is IOblaDorServerCommunicationRelay)
                    { 
                        (Relay as IOblaDorServerCommunicationRelay).OnSmsCreditChanged(this, practitionerPositon, credit);
                    }
                }
            );

            // Updates and creations of callback patients are separate events with the same
            // CallBackPatient payload, routed to two different relay methods.
            HubConnection.On<CallBackPatient>("CallBackPatientUpdated", (callBackPatient) => 
                {
                    if (Relay is IOblaDorServerCommunicationRelay)
                    { 
                        (Relay as IOblaDorServerCommunicationRelay).OnPatientInCallBackListHasBeenUpdated(this, callBackPatient);
                    }
                }
            );
            
            HubConnection.On<CallBackPatient>("CallBackPatientCreated", (callBackPatient) => 
                {
                    if (Relay is IOblaDorServerCommunicationRelay)
                    { 
                        (Relay as IOblaDorServerCommunicationRelay).OnPatientInCallBackListHasBeenCreated(this, callBackPatient);
                    }
                }
            );
        }
        
        #region Sms
        
        /// <summary>
        /// Confirmation reçue sur la création d un rdv (donc celui ci est maintenait confirmé)
        /// Il ne faut par contre pas le retirer de la liste des avis de passages
        /// </summary>
        /// <param name="areaDate_utc">jour de rdv</param>
        /// <param name="duration_min">durée du rdv en minutes</param>
        /// <param name="practitionerIndex">index du praticien</param>
        /// <param name="fauteuilIndex">index du fauteuil</param>
        /// <param name="originExternalId">id externe externe du patient </param>
        /// <param name="originName">Nom du patient</param>
        /// <param name="originFirstName">Prenom du patient</param>
        public async Task ConfirmationArisenAsync(DateTime areaDate_utc, int duration_min, int practitionerIndex, int fauteuilIndex, string originExternalId, string originName, string originFirstName, string originPhoneNumber, int smsId)
        {
            // A false result from ConnectAsync raises OblaDorHubClientNotConnectedException before
            // the try block, so that exception reaches the caller unwrapped.
            if (!await ConnectAsync(false))
            {
                throw new OblaDorHubClientNotConnectedException("Le hub n'est pas encore connecté");
            }

            try
            {
                // Sends nine positional arguments with smsId last. The server's ConfirmationArisen
                // must declare them in this order with matching types.
                await HubConnection.InvokeAsync("ConfirmationArisen", areaDate_utc, duration_min, practitionerIndex, fauteuilIndex, 
                                                originExternalId, originName, originFirstName, originPhoneNumber, smsId);
            }
            catch(Exception exception)
            {
                throw new OblaDorHubClientOperationException("Erreur lors de l'appel à ConfirmationArisenAsync", exception);
            }
        }
        
        /// <param name="areaDate_utc">jour de rdv</param>
        /// <param name="duration_min">durée du rdv en minutes</param>
        /// <param name="practitionerIndex">index du praticien</param>
        /// <param name="fauteuilIndex">index du fauteuil</param>
        /// <param name="originExternalId">id externe externe du patient </param>
        /// <param name="originName">Nom du patient</param>
        /// <param name="originFirstName">Prenom du patient</param>
        public async Task CancellationArisenAsync(DateTime areaDate_utc, int duration_min, int practitionerIndex, int fauteuilIndex, string originExternalId, string originName, string originFirstName, string originPhoneNumber, string originId)
        {
            // Same argument layout as ConfirmationArisenAsync except the last argument, which here
            // is a string originId and not an int smsId.
            if (!await ConnectAsync(false))
            {
                throw new OblaDorHubClientNotConnectedException("Le hub n'est pas encore connecté");
            }

            try
            {
                await HubConnection.InvokeAsync("CancellationArisen", areaDate_utc, duration_min, practitionerIndex, fauteuilIndex, 
                                                originExternalId, originName, originFirstName, originPhoneNumber, originId);
            }
            catch(Exception exception)
            {
                throw new OblaDorHubClientOperationException("Erreur lors de l'appel à CancellationArisen", exception);
            }
        }
        
        #endregion

        public async Task ResumeProcessAsync(int areaId)
        {
            // Unlike the SMS methods, this does not call ConnectAsync. Any state other than
            // CONNECTED throws at once, so callers must connect first.
            if (ConnectionState != EHubClientState.CONNECTED)
            {
                throw new OblaDorHubClientNotConnectedException("Le hub n'est pas encore connecté");
            }

            try
            {
                // Any exception from the invocation, including an error reported by the server,
                // becomes OblaDorHubClientOperationException with the original exception as inner
                // exception.
                await HubConnection.InvokeAsync("ResumeProcess", areaId);
            }
            catch (Exception exception)
            {
                throw new OblaDorHubClientOperationException("Erreur lors de l'appel à ResumeProcessAsync", exception);
            }
        }

        /// <summary>
        /// Same connection rule and error wrapping as ResumeProcessAsync; only the hub method name
        /// differs.
        /// </summary>
        public async Task CancelProcessAsync(int areaId)
        {
            if (ConnectionState != EHubClientState.CONNECTED)
            {
                throw new OblaDorHubClientNotConnectedException("Le hub n'est pas encore connecté");
            }

            try
            {
                await HubConnection.InvokeAsync("CancelProcess", areaId);
            }
            catch (Exception exception)
            {
                throw new OblaDorHubClientOperationException("Erreur lors de l'appel à CancelProcessAsync", exception);
            }
        }

        /// <summary>
        /// Also requires an already CONNECTED state. practitionerIndex and credit are sent in that
        /// order, matching the pair the SmsCreditChanged event delivers.
        /// </summary>
        public async Task SmsCreditUpdateAsync(int practitionerIndex, int credit)
        {
            if (ConnectionState != EHubClientState.CONNECTED)
            {
                throw new OblaDorHubClientNotConnectedException("Le hub n'est pas encore connecté");
            }

            try
            {
                await HubConnection.InvokeAsync("SmsCreditUpdate", practitionerIndex, credit);
            }
            catch (Exception exception)
            {
                throw new OblaDorHubClientOperationException("Erreur lors de l'appel à SmsCreditUpdate", exception);
            }
        }
    }
}
