/*
 * Opens and keeps one DMP session on a local middleware for a practitioner's CPS card. Create
 * releases any earlier session, opens a new one, selects the configured CPS reader, reads the card
 * with the PIN, creates the DMP connector, and then starts a web-socket watcher on card status.
 * The session id, PIN and practitioner index are cached in fields. When a session state check
 * fails, GetDMPStatus, CreateDMP, UpdateDMPAccess and ResetDMPCreditential call Create again with
 * those cached values. Watcher events are re-raised through StatusChanged, and a card status other
 * than Valid triggers Release. Release and Dispose close the session and clear the cached state,
 * so Create must succeed before the other public operations are used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

using CalbeVo.Diagnostic;
using CalbeVo;
using PeltaTro.EntitiesV3;
using PeltaTro.DMP;
using Microsoft.Win32;

namespace Cyvelix.WebApi.Client.Services.DMP
{
    /// <summary>
    /// Adds session bookkeeping, reconnection and card watching on top of the command methods it
    /// calls on itself and on base, such as OpenSession, ReadCPS, GetSessionState and CloseSession.
    /// </summary>
    public class DMPSessionClientService : IcanopeeBaseCmdService, IDMPSessionService, IDisposable
    {
        /// <summary>
        /// The watcher is never restarted in place: Create and the abort handler dispose it and
        /// build a new one, and Release sets it to null. Every use therefore checks for null first.
        /// </summary>
        private WebSocketWatcher<WatcherCpsStateResultIC> _wsCPSCardWatcher;

        /// <summary>
        /// Configuration and logger are kept so that a fresh watcher can be built each time the
        /// previous one is replaced.
        /// </summary>
        private IProxyConfiguration _conf;
        private ILogManager _log;

        /// <summary>
        /// Supplies the cabinet's practitioner list, which CreateDmpConnector uses to map the CPS
        /// card or index to a practitioner and a practice situation.
        /// </summary>
        private global::Cyvelix.WebApi.Client.Services.Cyvelix.ICabinetService _cab;

        // parameters keepen cache to allow reconnection
        private string _sessionId;
        /// <summary>
        /// _pin is set only after a successful Create and is cleared only when Release closes the
        /// session successfully. GetAbilityToBeTreatingPrat treats a null _pin as "Create not
        /// done".
        /// </summary>
        private string _pin;
        /// <summary>
        /// 0 means the practitioner is found by matching the card id; a value n of 1 or more means
        /// the nth practitioner of the cabinet list (1-based).
        /// </summary>
        private int _pratIndex;

        // optim avoid calling CPS all the fucking time !
        private bool _bAbleToBeTreatingPrat;

        /// <summary>
        /// A new CPS status occur 
        /// </summary>
        public event EventHandler<WatcherCpsStateResultIC> StatusChanged;

        /// <summary>
        /// Only builds an unstarted watcher; no session is opened until Create is called.
        /// </summary>
        public DMPSessionClientService(global::Cyvelix.WebApi.Client.Services.Cyvelix.ICabinetService cab, IProxyConfiguration configuration, ILogManager logger) : base(configuration, logger)
        {

            this._conf = configuration;
            this._log = logger;

            this._cab = cab;
            this._wsCPSCardWatcher = new WebSocketWatcher<WatcherCpsStateResultIC>(this._conf, this._log);

        }

        /// <summary>
        /// Select a CPS card reader in the list
        /// </summary>
        /// <returns></returns>
        protected async Task<ResultIC<bool>> SelectCPSCardReader(string sessionID, int nCab = 0)
        {
            // Lists the readers, then picks one through the reader configuration. In PC/SC mode,
            // key "LecteurCPS{nCab}" may name a reader. Otherwise, key "Cab{nCab}" gives a 1-based
            // index among pinpad CPS readers. Example: nCab = 2, "Cab2" maps to 3, three pinpad
            // readers found, so readers[2] is used.
            try
            {
                var inf = await this.FindCardReaders(sessionID);
                if (inf == null || inf.Value == null || inf.Value.Status != Status.OK)
                {
                    this._log.Error("DMPClientService - Unable to get card readers.");
                    return new ResultIC<bool> { Err = inf.Err };
                }



                // A null reader configuration is returned as an error with Value left false, so
                // callers test Value rather than Err.
                CyvelixCarReaderInfo cardInf = Juliew.CardReaderInf;
                if (cardInf == null)
                {
                    this._log.Error("DMPClientService - Unable to decode julieprf card readers settings.");
                    return new ResultIC<bool>
                    {
                        Err = new ErrorResultIC
                        {
                            Status = Status.ERROR,
                            Context = "Service client Cyvelix/DmpConnect",
                            Description = "Impossible de selectionner le lecteur de carte CPS.",
                            Details = "La lecture de la configuration des lecteurs dans Cyvelix a échouée.",
                            TypeDescription = "Software Error"
                        }
                    };
                }



                // Select the apropriate card reader use for CPS card access
                var cpsReaders = inf.Value.Readers.Where(c => c.SlotType == CardReaderType.CPS);
                ReaderInfo selectedReader = null;
                // PC/SC mode filters CPS readers by access mode; pinpad mode below builds its own
                // list from all readers, not from cpsReaders.
                if (cardInf.IsPCSCMode)
                {

                    // Check if we have a particular name for CPS card use
                    string cab = string.Format("LecteurCPS{0}", nCab);
                    string cardName = null;
                    // With no name configured for this cab, cardName stays null and the first
                    // PC/SC CPS reader in the list is taken.
                    if (cardInf.LecteursPCSCByCab.ContainsKey(cab))
                    {
                        cardName = cardInf.LecteursPCSCByCab[cab];
                    }

                    selectedReader = cpsReaders.FirstOrDefault(c => c.SlotType == CardReaderType.CPS && c.AccessMode == ReaderAccesType.PCSC && (cardName == null || c.Name == cardName));
                }
                else
                {
                    // Select the pinpad card readers usable for CPS card access
                    List<ReaderInfo> readers = inf.Value.Readers.Where(c => c.SlotType == CardReaderType.CPS && c.AccessMode == ReaderAccesType.Pinpad).ToList();
                    // Use the configuration to find the correct
                    int indexInUse = 1;
                    // The default index is 1, so a missing "Cab{nCab}" entry selects the first
                    // pinpad reader.
                    if (cardInf.LecteursIndexByCab.ContainsKey(string.Format("Cab{0}", nCab)))
                    {
                        indexInUse = cardInf.LecteursIndexByCab[string.Format("Cab{0}", nCab)];
                    }
                    // Zero or negative configured indexes are clamped to 1, giving the first
                    // reader instead of a negative list position.
                    if (indexInUse < 1)
                    {
                        indexInUse = 1;
                    }

                    // An index past the list end, e.g. 4 with three readers, leaves selectedReader
                    // null and falls through to the "reader not found" error below.
                    if (indexInUse - 1 < readers.Count())
                    {
                        selectedReader = readers[indexInUse - 1];
                    }
                }

                // Calls the command overload that takes a SelectCardReadersCmdIC. Value is true
                // only when the middleware answers with Status.OK; its error, if any, is passed
                // through.
                if (selectedReader != null)
                {
                    // Select
                    var inf2 = await this.SelectCPSCardReader(new SelectCardReadersCmdIC { Session = sessionID, Name = selectedReader.Name });

                    return new ResultIC<bool> { Err = inf2.Err, Value = inf2.Value?.Status == Status.OK };
                }


                // Reached when no reader matches the configured name or index, or when no CPS
                // reader of the required access mode exists.
                this._log.Error("DMPClientService - Unable to find the configure CPS card reader.");

                return new ResultIC<bool>
                {
                    Err = new ErrorResultIC
                    {
                        Status = Status.ERROR,
                        Context = "Service client Cyvelix/DmpConnect",
                        Description = "Impossible de selectionner le lecteur de carte CPS.",
                        Details = "Impossible de trouver/selcetionner le lecteur de carte.",
                        TypeDescription = "Software Error"
                    }
                };

            
            }
            catch (Exception ex)
            {

                // Any exception during listing or selection becomes an error result with Value
                // false, so this method does not throw to CreateDmpConnector.
                this._log.Error("DMPClientService SelectCPSCardReader() unexpected error occured", ex);

                return new ResultIC<bool>
                {
                    Err = new ErrorResultIC
                    {
                        Status = Status.ERROR,
                        Context = "Icanopee/Services/DMPService",
                        Description = "Impossible de séléctionner le lecteur.",
                        Details = ex.Message,
                        TypeDescription = "Software Error"
                    }
                };

            }
        }

        /// <summary>
        /// Create DMP connector with the configured CPS card reader
        /// - Select a card reader
        /// - Read teh cps
        /// - Configure the DMP object
        /// </summary>
        protected async Task<ResultIC<bool>> CreateDmpConnector(string sessionID, string pin, int nCab = 0)
        {

            // Select it
            var inf = await this.SelectCPSCardReader(sessionID, nCab);
            // The steps must run in this order: the reader must be selected before the card can be
            // read with the PIN, and the card read supplies the id and profession code used
            // afterwards. A failed selection result is returned as is.
            if (inf == null || !inf.Value)
            {
                this._log.Error($"DMPClientService.CreateDmpConnector - Unable to select a CPS card for prat{nCab} with Icanopee");
                return inf;
            }

            // Get cyvelix cabinet info
            CabinetDentaireV3 cabInf = await this._cab.GetCabinetAsync();
            // The cabinet is needed for the practitioner list and the health-centre flag; without
            // it no connector is attempted.
            if (cabInf == null)
            {
                this._log.Error($"DMPClientService.CreateDmpConnector - Unable to get access to pratInf");

                return new ResultIC<bool>
                {
                    Err = new ErrorResultIC
                    {
                        Status = Status.ERROR,
                        Context = "Service client Cyvelix/DmpConnect",
                        Description = "Impossible de créer le connecteur DMP",
                        Details = "Impossible d'accéder aux information praticien de Cyvelix",
                        TypeDescription = "Software Error"
                    }
                };
            }




            // Read the CPS card
            ReadCpsCardCmdIC readCPSCmd = new ReadCpsCardCmdIC()
            {
                Session = sessionID,
                PIN = pin,
            };

            // Reads the CPS card in the selected reader, unlocking it with the PIN given to
            // Create.
            var cpsCmdResult = await this.ReadCPS(readCPSCmd);
            if (cpsCmdResult == null || cpsCmdResult.Value == null || cpsCmdResult.Value.Status != Status.OK)
            {
                // A failed read resets the cached treating-practitioner flag, so
                // GetAbilityToBeTreatingPrat cannot report a value from an earlier card.
                this._bAbleToBeTreatingPrat = false;
                this._log.Error("DMPClientService.CreateDmpConnector - Unable to read CPS with Icanopee");
                return new ResultIC<bool> { Err = cpsCmdResult.Err };
            }

            int nb = 0;
            // The flag is true only when ProfessionCode parses as an integer equal to 10. For
            // example, "10" gives true, while "40", "" or non-numeric text gives false.
            this._bAbleToBeTreatingPrat = int.TryParse(cpsCmdResult.Value.ProfessionCode, out nb) && nb == 10;


            PraticienV3 prat = null;
            // With nCab below 1, the practitioner is found by card id. The id is compared with
            // TypeIdentification, NumeroIdent and Cle concatenated in that order. With nCab of 1
            // or more, it is the (nCab-1)th entry, used only when it exists.
            if (nCab < 1)
            {
                prat = cabInf.Praticiens.FirstOrDefault(x => x.PratW2V3.IdentPraticien.TypeIdentification + x.PratW2V3.IdentPraticien.NumeroIdent + x.PratW2V3.IdentPraticien.Cle == cpsCmdResult.Value.CardId);
            }
            else if (nCab - 1 < cabInf.Praticiens.Count)
            {
                prat = cabInf.Praticiens[nCab - 1];
            }

            // The practitioner's current situation index chooses the working structure. The same
            // index is sent below as PracticeLocationIndex.
            int idxSituation = prat.PratW2V3.IdxCouranteSituation;
            // Seek for the prat working structure
            var sitePrat = prat.PratW2V3.ListeSituation[idxSituation];
            // Find "pratice Setting"
            string practiceSetting = "AMBULATOIRE";
            // Practice setting defaults to "AMBULATOIRE" and becomes "ETABLISSEMENT" only when the
            // cabinet is flagged as a health centre.
            if (cabInf.CabinetCommun.IsCentreSante)
            {
                practiceSetting = "ETABLISSEMENT";
            }

            // The server URL comes from the Juliew configuration by default.
            string serverUri = Juliew.DMP.Cyvelix.AbsoluteUri;
            // A missing registry value reads as null, so the cast gives no value and the
            // configured URL is kept; only a positive integer switches to the fixed demo URI.
            var val = (int?)Registry.LocalMachine.OpenSubKey(Juliew.Registries.KRoot).GetValue("DMP_DEMO_MODE");
            if (val.HasValue && val.Value > 0)
            {
                // Use Demo Uri
                serverUri = "https://formation1.lps-igc-sante.dmp.gouv.fr/si-dmp-server/v1/services";
            }

            // Create DCmp connector
            DMPCreateConnectorCmdIC dmpCmd = new DMPCreateConnectorCmdIC()
            {
                Session = sessionID,
                DMPServerURL = serverUri,
                PIN = pin,
                PracticeLocationIndex = prat.PratW2V3.IdxCouranteSituation,
                PracticeSetting = practiceSetting

            };

            // The connector is created on the same session with the PIN, the situation index and
            // the practice setting; any non-OK answer passes the middleware error back.
            var inf2 = await this.CreateDMPConnector(dmpCmd);
            if (inf2 == null || inf2.Value == null || inf2.Value.Status != Status.OK)
            {
                this._log.Error($"DMPClientService.CreateDmpConnector - Unable to create DMP connector for prat{nCab} with Icanopee");

                return new ResultIC<bool> { Err = inf2.Err };
            }

            // Success is reported only after reader selection, card read and connector creation
            // have all returned OK.
            return new ResultIC<bool>
            {
                Value = true,
                Err = null
            };
        }


        /// <summary>
        /// Create and open a new DMP session wit Icanopee
        /// </summary>
        public async Task<ResultIC<bool>> Create(string strPin, int nCab)
        {
            // The outer catch handles exceptions raised outside the inner blocks, mainly from
            // OpenSession; it logs them and rethrows them to the caller.
            try
            {
                // Any earlier session is released first, so one instance holds at most one open
                // session. A failing Release is logged and does not stop the new session.
                try
                {
                    // Rel,ease any pending session
                    await this.Release();
                }
                catch (Exception ex)
                {
                    this._log.Error("DMPSessionClientService.Create - Unable to release preexisting Icanopee session!", ex, false);
                }


                // Open the session
                var inf = await this.OpenSession().ConfigureAwait(false);
                // The id is cleared before the result is checked, so a failed open leaves no stale
                // id that later calls would reuse.
                this._sessionId = null;
                if (inf == null || inf.Value == null || inf.Value.Status != Status.OK)
                {
                    this._log.Error("DMPSessionClientService.Create - Unable to Open Icanopee session! " + inf?.Err?.TypeDescription + ":" + inf?.Err?.Details);
                    return new ResultIC<bool> { Err = inf?.Err, Value = false };
                }

                // Init
                this._sessionId = inf.Value.Session;


                try
                {



                    // The cached PIN and practitioner index are replaced only when the connector
                    // is created successfully. Otherwise the result is returned unchanged, and
                    // _sessionId still holds the session just opened.
                    ResultIC<bool> bCreate = await this.CreateDmpConnector(_sessionId, strPin, nCab).ConfigureAwait(false);
                    if (bCreate != null && bCreate.Value)
                    {

                        this._pin = strPin;
                        this._pratIndex = nCab;

                        // Watch the cps cards
                        if (this._wsCPSCardWatcher != null)
                        {
                            // Handlers are detached before disposal so the old watcher can no
                            // longer raise StatusChanged or trigger a restart on this instance.
                            this._wsCPSCardWatcher.WatcherAborted -= this._wsCPSCardWatcher_WatcherAborted;
                            this._wsCPSCardWatcher.StatusChanged -= this._wsCPSCardWatcher_StatusChanged;

                            this._wsCPSCardWatcher.Dispose();
                        }
                        this._wsCPSCardWatcher = new WebSocketWatcher<WatcherCpsStateResultIC>(this._conf, this._log);

                        // Starts watching card state on the new session with 30000 ms, the same
                        // values the abort handler uses when it restarts.
                        await this._wsCPSCardWatcher.StartWatcher(new WatcherCpsCmdIC { Session = this._sessionId }, 1000 * 30, 2);
                        // Handlers are attached only after StartWatcher has completed.
                        this._wsCPSCardWatcher.StatusChanged += this._wsCPSCardWatcher_StatusChanged;
                        this._wsCPSCardWatcher.WatcherAborted += this._wsCPSCardWatcher_WatcherAborted;

                    }

                    return bCreate;

                }
                catch (ThreadAbortException ex)
                {
                    // Environment is closing
                    Thread.ResetAbort();

                    // Thread.ResetAbort cancels the pending abort so the session opened above can
                    // still be closed. A failed close is only logged, and the id is cleared either
                    // way.
                    var inf2 = await this.CloseSession(this._sessionId).ConfigureAwait(false);
                    if (inf2 == null || inf2.Value == null || inf2.Value.Status != Status.OK)
                    {
                        this._log.Error($"DMPSessionClientService.Create - Unable to close session {this._sessionId}", ex, false);
                    }

                    this._sessionId = null;

                    return new ResultIC<bool>
                    {
                        Err = new ErrorResultIC
                        {
                            Status = Status.ERROR,
                            Context = "Service client Cyvelix/DmpConnect",
                            Description = "Impossible de créer le connecteur DMP",
                            Details = "Tache fermée prématurément " + ex.Message,
                            TypeDescription = "Software Error"
                        }
                    };



                }
                catch (Exception ex)
                {
                    // Any other failure during connector creation or watcher start closes the
                    // opened session and clears the id. The exception becomes an error result
                    // instead of being thrown.
                    var inf2 = await this.CloseSession(this._sessionId).ConfigureAwait(false);
                    if (inf2 == null || inf2.Value == null || inf2.Value.Status != Status.OK)
                    {
                        this._log.Error($"DMPSessionClientService.Create - Unable to close session {this._sessionId}", ex, false);
                    }

                    this._sessionId = null;


                    return new ResultIC<bool>
                    {
                        Err = new ErrorResultIC
                        {
                            Status = Status.ERROR,
                            Context = "Service client Cyvelix/DmpConnect",
                            Description = "Impossible de créer le connecteur DMP",
                            Details = "Erreur innatendu " + ex.Message,
                            TypeDescription = "Software Error"
                        }
                    };


                }



            }
            catch (Exception ex)
            {
                // Logs and rethrows, so Create can throw as well as return an error result.
                this._log.Error("DmpSessionClient.Create() Unable to open DMP W2v3 over Icanopee Session!", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Initiate a new  seesion
        /// </summary>
        private async void _wsCPSCardWatcher_WatcherAborted(object sender, EventArgs e)
        {

            // Stop the socket listener
            if (this._wsCPSCardWatcher != null)
            {
                // Replaces an aborted watcher with a new one on the current _sessionId. Detaching
                // first keeps the disposed watcher from calling back in.
                this._wsCPSCardWatcher.WatcherAborted -= this._wsCPSCardWatcher_WatcherAborted;
                this._wsCPSCardWatcher.StatusChanged -= this._wsCPSCardWatcher_StatusChanged;

                this._wsCPSCardWatcher.Dispose();
                this._wsCPSCardWatcher = null;
            }

            // Start a new one
            this._wsCPSCardWatcher = new WebSocketWatcher<WatcherCpsStateResultIC>(this._conf, this._log);
            // Uses the same timeout and second argument as Create. If _sessionId is null at this
            // point, the watcher is started with a null session.
            await this._wsCPSCardWatcher.StartWatcher(new WatcherCpsCmdIC { Session = this._sessionId }, 30000, 2);
            this._wsCPSCardWatcher.StatusChanged += this._wsCPSCardWatcher_StatusChanged;
            this._wsCPSCardWatcher.WatcherAborted += this._wsCPSCardWatcher_WatcherAborted;

        }

        /// <summary>
        /// New cps watcher event
        /// </summary>
        private async void _wsCPSCardWatcher_StatusChanged(object sender, WatcherCpsStateResultIC e)
        {
            // Subscribers are told about every status first, including one that causes the release
            // below.
            this.StatusChanged?.Invoke(this, e);

            // Only a successfully reported status whose card code is not Valid releases the
            // session; error statuses are forwarded but change nothing here.
            if (e.Status == Status.OK && e.CardStatusCode != CPSCardStatus.Valid)
            {
                await this.Release();
            }
        }



        /// <summary>
        /// Release icansope session
        /// </summary>
        /// <returns></returns>
        public async Task<ResultIC<bool>> Release()
        {

            // With no session id there is nothing to close, and the method reports success.
            if (!String.IsNullOrEmpty(this._sessionId))
            {
                // Check session status
                var checkInf = await this.GetSessionState(this._sessionId).ConfigureAwait(false);
                // Closing is attempted only when the middleware reports the session as OK. A
                // failed state check leaves all fields untouched and still returns Value true.
                if (checkInf != null && checkInf.Value != null && checkInf.Value.Status == Status.OK)
                {

                    // The watcher is disposed before the session is closed, so no status event
                    // arrives for a session being closed.
                    if (this._wsCPSCardWatcher != null)
                    {
                        this._wsCPSCardWatcher.WatcherAborted -= this._wsCPSCardWatcher_WatcherAborted;
                        this._wsCPSCardWatcher.StatusChanged -= this._wsCPSCardWatcher_StatusChanged;

                        this._wsCPSCardWatcher.Dispose();
                        this._wsCPSCardWatcher = null;
                    }
                    var inf = await this.CloseSession(this._sessionId).ConfigureAwait(false);
                    // Cached fields are cleared only after a successful close. On failure,
                    // _sessionId is kept so a later Release can retry, and the close error is
                    // returned.
                    if (inf != null && inf.Value != null && (inf.Value.Status == Status.OK))
                    {
                        this._sessionId = null;

                        this._pin = null;
                        this._pratIndex = 0;
                        this._bAbleToBeTreatingPrat = false;
                    }
                    else
                    {
                        return new ResultIC<bool> { Err = inf.Err, Value = false };
                    }
                }

            }

            return new ResultIC<bool> { Err = null, Value = true };

        }

        /// <summary>
        /// Return true if we could read a cps card and that practitioner is able to be a "praticien traitant"
        /// </summary>
        /// <returns></returns>
        public bool GetAbilityToBeTreatingPrat()
        {
            // Create must have succeeded: it sets both the session id and the PIN.
            if (this._sessionId == null || this._pin == null)
            {
                this._log.Error("DMPSessionClientService.GetCPXInfo - You need to call create first!");
                return false;
            }

            try
            {

                // Returns the flag cached when the card was last read; no card or middleware
                // access happens here.
                return this._bAbleToBeTreatingPrat;

            }
            catch (Exception ex)
            {
                this._log.Error("DMPSessionClientService.GetCPXInfo - Unable to read cpx card " + this._sessionId + " unexpected error", ex, false);
                return false;
            }
        }

        /// <summary>
        /// Get DMP patient status using it's INSC
        /// </summary>
        public async Task<ResultIC<DMPStatusResultIC>> GetDMPStatus(string insc)
        {
            // Unlike the other operations, this one returns null rather than an error result when
            // no session exists.
            if (this._sessionId == null)
            {
                this._log.Error("DMPSessionClientService.GetDMPStatus - You need to call create first!");
                return null;
            }

            try
            {
                



                // Get the session status : a new card could be insert and this session is different from the other one
                var inf = await this.GetSessionState(this._sessionId).ConfigureAwait(false);
                // A null answer or an ERROR state means the session is gone, for example after a
                // card change. Create then reruns with the cached PIN and index and replaces
                // _sessionId. The status query below uses the new session.
                if (inf == null || inf.Value == null || inf.Value.Status == Status.ERROR)
                {
                    ResultIC<bool> bCreate = await this.Create(this._pin, this._pratIndex).ConfigureAwait(false);
                    if (bCreate == null || !bCreate.Value)
                    {
                        return new ResultIC<DMPStatusResultIC>
                        {
                            Value = null,
                            Err = bCreate?.Err
                        };

                    }
                }

                // The base result is returned unchanged, so its Value and Err follow whatever the
                // middleware sent.
                return await base.GetDMPStatus(new DMPStatusCmdIC
                {
                    Session = this._sessionId,
                    INSC = insc
                });


            }
            catch (Exception ex)
            {
                this._log.Error("DMPSessionClientService.GetDMPStatus - Unable to get DMP Status for " + this._sessionId + " : " + insc + " unexpected erro", ex, false);
                // Exceptions give null, the same as the no-session case above.
                return null;
            }
        }

        /// <summary>
        /// Create the DMP
        /// </summary>
        public async Task<ResultIC<bool>> CreateDMP(DMPAdministrativeData administrativeData, VitaleData vData)
        {
            // Without a session, this returns an error result with Value false instead of
            // throwing.
            if (string.IsNullOrEmpty(this._sessionId))
            {
                this._log.Error("DMPSessionClientService.CreateDMP - You need to call create first!");
                return new ResultIC<bool>
                {
                    Err = new ErrorResultIC
                    {
                        Status = Status.ERROR,
                        Context = "Service client Cyvelix/DmpConnect",
                        Description = "Impossible de créer le DMP ",
                        Details = "Il faut créer l'objet DMP en premier lieu",
                        TypeDescription = "Software Error"
                    },
                    Value = false
                };
            }

            try
            {
                // Get the session status : a new card could be insert and this session is different from the other one
                var inf = await this.GetSessionState(this._sessionId).ConfigureAwait(false);
                // Same reconnection rule as GetDMPStatus: a failed or ERROR state check reruns
                // Create before the DMP is created.
                if (inf == null || inf.Value == null || inf.Value.Status == Status.ERROR)
                {
                    ResultIC<bool> bCreate = await this.Create(this._pin, this._pratIndex).ConfigureAwait(false);
                    if (bCreate == null || !bCreate.Value)
                    {
                        return new ResultIC<bool>
                        {
                            Value = false,
                            Err = bCreate?.Err
                        };

                    }
                }

                // Calls the command overload with a DMPCreateCmdIC on the possibly renewed session
                // id.
                var dmpInf = await this.CreateDMP(new DMPCreateCmdIC
                {
                    Session = this._sessionId,
                    PatientAdministrativeData = administrativeData,
                    PatientVitaleData = vData
                });

                // Success requires a non-null result with Status.OK. The middleware error, if
                // any, is passed through.
                return new ResultIC<bool>
                {
                    Value = (dmpInf != null && dmpInf.Value != null && dmpInf.Value.Status == Status.OK),
                    Err = dmpInf?.Err
                };


            }
            catch (Exception ex)
            {
                // The log line and error details include the patient INSC from administrativeData
                // for tracing.
                this._log.Error("DMPSessionClientService.GetDMPStatus - Unable to create DMP for " + this._sessionId + " : " + administrativeData.PatientData.INSC + " unexpected error", ex, false);
                return new ResultIC<bool>
                {
                    Err = new ErrorResultIC
                    {
                        Status = Status.ERROR,
                        Context = "Service client Cyvelix/DmpConnect",
                        Description = "Impossible de créer le DMP ",
                        Details = "Erreur innatendu pour " + this._sessionId + " : " + administrativeData.PatientData.INSC + " - " + ex.Message,
                        TypeDescription = "Software Error"
                    },
                    Value = false
                };
            }
        }


        /// <summary>
        /// Update the DMP access
        /// </summary>
        public async Task<ResultIC<bool>> UpdateDMPAccess(string insc, AuthAction action, bool IsTreatingPrat)
        {
            // The same guard as CreateDMP applies: no session gives an error result.
            if (string.IsNullOrEmpty(this._sessionId))
            {
                this._log.Error("DMPSessionClientService.UpdateDMPAccess - You need to call create first!");
                return new ResultIC<bool>
                {
                    Err = new ErrorResultIC
                    {
                        Status = Status.ERROR,
                        Context = "Service client Cyvelix/DmpConnect",
                        Description = "Impossible de mettre à jour les accès DMP",
                        Details = "Il faut créer l'objet DMP en premier lieu",
                        TypeDescription = "Software Error"
                    },
                    Value = false
                };
            }

            try
            {
                // Get the session status : a new card could be insert and this session is different from the other one
                var inf = await this.GetSessionState(this._sessionId).ConfigureAwait(false);
                // Reconnects as in GetDMPStatus before updating access. IsTreatingPrat is then
                // sent to the middleware as 1 or 0.
                if (inf == null || inf.Value == null || inf.Value.Status == Status.ERROR)
                {
                    ResultIC<bool> bCreate = await this.Create(this._pin, this._pratIndex).ConfigureAwait(false);
                    if (bCreate == null || !bCreate.Value)
                    {
                        return new ResultIC<bool>
                        {
                            Value = false,
                            Err = bCreate?.Err
                        };

                    }
                }




                // Update the DMP user access
                var dmpInf = await this.UpdateDMPUserAccess(new DMPUpdateUserAccessCmdIC
                {
                    Session = this._sessionId,
                    INSC = insc,
                    AuthAct = action,
                    IsTreatingPractitionnar = (IsTreatingPrat) ? 1 : 0
                });

                // Value is true only for a non-null answer with Status.OK; the middleware error is
                // passed through.
                return new ResultIC<bool>
                {
                    Value = (dmpInf != null && dmpInf.Value != null && dmpInf.Value.Status == Status.OK),
                    Err = dmpInf?.Err
                };

            }
            catch (Exception ex)
            {
                this._log.Error("DMPSessionClientService.UpdateDMPAccess - Unable to update DMP access for " + this._sessionId + " unexpected error", ex, false);
                return new ResultIC<bool>
                {
                    Err = new ErrorResultIC
                    {
                        Status = Status.ERROR,
                        Context = "Service client Cyvelix/DmpConnect",
                        Description = "Impossible de mettre à jour les accès DMP",
                        Details = "Erreur innatendu pour " + this._sessionId + " - " + ex.Message,
                        TypeDescription = "Software Error"
                    },
                    Value = false
                };
            }
        }

        /// <summary>
        /// Reset a DMP patient creditential
        /// </summary>
        public async Task<ResultIC<DMPSecretDocumentResultIC>> ResetDMPCreditential(string insc, string email, string mobilePhone, bool returnAsUrlFile)
        {
            // Without a session, returns an error result whose Value is null.
            if (string.IsNullOrEmpty(this._sessionId))
            {
                this._log.Error("DMPSessionClientService.ResetDMPCreditential - You need to call create first!");
                return new ResultIC<DMPSecretDocumentResultIC>
                {
                    Err = new ErrorResultIC
                    {
                        Status = Status.ERROR,
                        Context = "Service client Cyvelix/DmpConnect",
                        Description = "Impossible de réinitialiser l'accès patient",
                        Details = "Il faut créer l'objet DMP en premier lieu",
                        TypeDescription = "Software Error"
                    },
                    Value = null
                };
            }

            try
            {
                // Get the session status : a new card could be insert and this session is different from the other one
                var inf = await this.GetSessionState(this._sessionId).ConfigureAwait(false);
                // Reconnects as in GetDMPStatus. The middleware result is then returned as is,
                // with returnAsUrlFile sent as 1 or 0.
                if (inf == null || inf.Value == null || inf.Value.Status == Status.ERROR)
                {
                    ResultIC<bool> bCreate = await this.Create(this._pin, this._pratIndex).ConfigureAwait(false);
                    if (bCreate == null || !bCreate.Value)
                    {
                        return new ResultIC<DMPSecretDocumentResultIC>
                        {
                            Value = null,
                            Err = bCreate?.Err
                        };

                    }
                }




                // Reset the patient access
                return await this.ResetPatientAccessInfo(new DMPResetSecretCmdIC
                {
                    Session = this._sessionId,
                    INSC = insc,
                    Email = email,
                    MobilePhone = mobilePhone,
                    ReturnAsFile = (returnAsUrlFile) ? 1 : 0
                }).ConfigureAwait(false);



            }
            catch (Exception ex)
            {
                this._log.Error("DMPSessionClientService.ResetDMPCreditential - Unable to reset DMP Patient creditential for " + this._sessionId + " unexpected error", ex, false);
                return new ResultIC<DMPSecretDocumentResultIC>
                {
                    Err = new ErrorResultIC
                    {
                        Status = Status.ERROR,
                        Context = "Service client Cyvelix/DmpConnect",
                        Description = "Impossible de réinitialiser l'accès patient",
                        Details = "Erreur innatendu pour " + this._sessionId + " - " + ex.Message,
                        TypeDescription = "Software Error"
                    },
                    Value = null
                };
            }
        }


        /// <summary>
        /// Release is started without awaiting it, so Dispose returns while the state check and
        /// close may still be running. Its result is not observed.
        /// </summary>
        public void Dispose()
        {
            Release();
        }

    }
}
