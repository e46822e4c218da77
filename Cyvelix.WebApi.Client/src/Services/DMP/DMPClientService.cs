/*
 * Runs DMP operations for a CPS card holder: get a patient's DMP status, create a DMP, update
 * access rights and reset patient access credentials. Each public operation opens a session
 * through the base class and builds a DMP connector on it. It then runs one DMP command and closes
 * the session in a finally block, so the session is released once it has been opened. Building the
 * connector picks the CPS reader from the global card reader settings, reads the card with the PIN
 * and matches a practitioner of the cabinet. It then creates the connector with that
 * practitioner's current practice situation. Failures come back as a ResultIC whose Err is either
 * forwarded from the failing call or built here. The only instance state changed after
 * construction is the treating-practitioner flag, which each connector build overwrites.
 */
using CalbeVo.Diagnostic;
using PeltaTro.DMP;
using PeltaTro.EntitiesV3;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cyvelix.WebApi.Client.Services.Cyvelix;
using CalbeVo;

namespace Cyvelix.WebApi.Client.Services.DMP
{
    /// <summary>
    /// The base command methods (OpenSession, ReadCPS, CreateDMPConnector, CloseSession and the
    /// command-object overloads) carry out the actual calls. This class chains them into complete
    /// operations.
    /// </summary>
    public class DMPClientService : IcanopeeBaseCmdService, IDMPService
    {
		/// <summary>
		/// Also handed to the base constructor; kept here as well.
		/// </summary>
		private IProxyConfiguration		_conf;
		private ILogManager				_log;
		/// <summary>
		/// Source of the cabinet and its practitioner list, used to match the card holder to a
		/// practitioner.
		/// </summary>
		private ICabinetService			_cab;
		/// <summary>
		/// Set by each CreateDmpConnector call: false when the card cannot be read, otherwise true
		/// only when the card's profession code parses as the integer 10.
		/// </summary>
		private bool _bAbleToBeTreatingPrat = false;

		/// <summary>
		/// The configuration and logger go both to the base class and to the local fields; the
		/// cabinet service is used only here.
		/// </summary>
		public DMPClientService(ICabinetService cab, IProxyConfiguration configuration, ILogManager logger)
			: base(configuration, logger)
		{
			_conf	= configuration;
			_log	= logger;
			_cab	= cab;
		}

		~DMPClientService()
		{
		}

		/// <remarks>
		/// Sélection du lecteur carte CPS à lire en fonction du cabinet
		/// </remarks>
		protected async Task<ResultIC<bool>> SelectCPSCardReader(string sessionID, int nCab = 0)
		{
			// The reader list must be fetched in the same session that will later select the
			// reader, so the session ID is passed through.
			ResultIC<CardReadersInfoResultIC> cardReaders = await FindCardReaders(sessionID);
			if (cardReaders == null || cardReaders.Value == null || cardReaders.Value.Status != Status.OK)
			{
				_log.Error("DMPClientService - Unable to get card readers.");
				return new ResultIC<bool>()
				{
					Err		= cardReaders.Err
				};
			}

			// Reader settings come from the global Juliew configuration rather than from the
			// injected configuration. A null value means they could not be read, and no reader is
			// selected.
			CyvelixCarReaderInfo carInfo = global::CalbeVo.Juliew.CardReaderInf;
			if (carInfo == null)
			{
				_log.Error("DMPClientService - Unable to decode julieprf card readers settings.");
				return new ResultIC<bool>()
				{
					Err       = new ErrorResultIC()
					{
						Status          = PeltaTro.DMP.Status.ERROR,
						Context         = "Service client Cyvelix/DmpConnect",
						Description     = "Impossible de selectionner le lecteur de carte CPS.",
						Details         = "La lecture de la configuration des lecteurs dans Cyvelix a échouée.",
						TypeDescription = "Software Error"
					}
				};
			}

            // Only readers with a CPS card slot are considered. Both selection modes below filter on
            // this same slot type.
            IEnumerable<ReaderInfo> listReaders = cardReaders.Value.Readers.Where(c => c.SlotType == CardReaderType.CPS);

			// open cps card reader(s)
			ReaderInfo cpsReader = null;
			// In PC/SC mode the reader is chosen by name, looked up under the key
			// "LecteurCPS{nCab}". With no entry for that key, the first CPS reader with
			// PC/SC access is used.
			if (carInfo.IsPCSCMode)
			{
				// For nCab = 2 the key is "LecteurCPS2"; the default nCab = 0 gives "LecteurCPS0".
				string lectreadername = string.Format("LecteurCPS{0}", nCab);
				string cardName = null;
				if (carInfo.LecteursPCSCByCab.ContainsKey(lectreadername))
				{
					cardName = carInfo.LecteursPCSCByCab[lectreadername];
				}

				// With cardName null, any CPS reader with PC/SC access qualifies and the first one
				// listed wins. With a configured name, only an exact name match is accepted, and
				// none found leaves cpsReader null.
				cpsReader = listReaders.FirstOrDefault(c => c.SlotType == CardReaderType.CPS && c.AccessMode == ReaderAccesType.PCSC && (cardName == null || c.Name == cardName));
			}
			else
			{
				// In the other mode the reader is chosen by position among the pinpad (GALSS)
				// readers, using a 1-based index stored under "Cab{nCab}".
				List<ReaderInfo> listReadersDirectAccess = cardReaders.Value.Readers.Where(c => c.SlotType == CardReaderType.CPS && c.AccessMode == ReaderAccesType.Pinpad).ToList();
				// Defaults to the first pinpad reader when the cabinet has no "Cab{nCab}" entry.
				int nIndexReader=1;
				if(carInfo.LecteursIndexByCab.ContainsKey(string.Format("Cab{0}", nCab)))
				{
					nIndexReader = carInfo.LecteursIndexByCab[string.Format("Cab{0}", nCab)];
				}
				// Zero or negative configured indexes are clamped to 1, so they select the first
				// reader instead of indexing out of range.
				if (nIndexReader < 1)	nIndexReader = 1;
				
				// Example: a stored index of 3 with only two pinpad CPS readers fails this test.
				// cpsReader stays null and the method returns the "reader not found" error.
				if (nIndexReader - 1 < listReadersDirectAccess.Count)
				{
					cpsReader = listReadersDirectAccess[nIndexReader - 1];
				}
			}

			// get card reader to read card
			if (cpsReader != null)
			{
				// Calls the overload that takes a command object, not this method recursively. It
				// asks the session to use the chosen reader by name.
				ResultIC<StatusResultIC> selectResult = await SelectCPSCardReader(new SelectCardReadersCmdIC()
				{
					Session		= sessionID,
					Name		= cpsReader.Name,
				});
				// Value is true only when the selection status is OK. Err is forwarded as given,
				// so a false Value with a null Err is possible.
				return new ResultIC<bool>()
				{
					Err = selectResult.Err,
					Value = selectResult?.Value?.Status == Status.OK
				};
			}

			_log.Error("DMPClientService - Unable to find the configure CPS card reader.");

			return new ResultIC<bool>()
			{
				Err = new ErrorResultIC()
				{
					Status          = PeltaTro.DMP.Status.ERROR,
					Context         = "Service client Cyvelix/DmpConnect",
					Description     = "Impossible de selectionner le lecteur de carte CPS.",
					Details         = "Impossible de trouver/selcetionner le lecteur de carte.",
					TypeDescription = "Software Error"
				}
			};
		}


		/// <summary>
		/// Create the DMP connector with Icanopee for the prat of the CPS card, and return (in Value) whether it succeeded.
		/// </summary>
		protected async Task<ResultIC<bool>> CreateDmpConnector(string sessionID, string pin, int nCab = 0)
		{
			// The reader must be selected before ReadCPS, since the card is read from whichever
			// reader the session has selected.
			ResultIC<bool> cpsCard = await SelectCPSCardReader(sessionID, nCab);	// Utilisation du lecteur configuré au niveau de Cyvelix
			// The selection result is returned unchanged, so the caller receives the selection
			// error and a false Value.
			if (cpsCard == null || !cpsCard.Value)
			{
                _log.Error(string.Format("DMPClientService.CreateDmpConnector - Unable to select a CPS card for prat{0} with Icanopee", nCab));
                return cpsCard;
			}

			// Récupération informations praticien en cours
			CabinetDentaireV3 cabInf =  await _cab.GetCabinetAsync();
			// The cabinet is needed both to find the practitioner and to decide the practice
			// setting further down.
			if(cabInf == null)
			{
                _log.Error("DMPClientService.CreateDmpConnector - Unable to get access to pratInf");
				return new ResultIC<bool>()
				{
					Err = new ErrorResultIC()
					{
						Status = PeltaTro.DMP.Status.ERROR,
						Context = "Service client Cyvelix/DmpConnect",
						Description = "Impossible de créer le connecteur DMP",
						Details = "Impossible d'accéder aux information praticien de Cyvelix",
						TypeDescription = "Software Error"
					}
				};
			}

			// Read data on card
			ResultIC<ReadCpsCardResultIC> readCpsCard = await ReadCPS(new ReadCpsCardCmdIC()
			{
				Session = sessionID,
				PIN		= pin
			});

            // Any status other than OK, or a missing value, ends here with the read error
            // forwarded. The PIN is checked as part of this read.
            ResultIC<ReadCpsCardResultIC> inf = readCpsCard;
            if (inf.Value == null || inf.Value.Status != Status.OK)
			{
				// If unable to read the card, we ask for a prat connection
				_bAbleToBeTreatingPrat = false;
                _log.Error("DMPClientService.CreateDmpConnector - Unable to read CPS with Icanopee");
				return new ResultIC<bool>()
				{
                    Err = inf.Err
				};
			}

			// On le garde a titre d'information
			int nNumCategProf = 0;
			// TryParse must succeed first; a non-numeric or empty profession code leaves the flag
			// false.
			_bAbleToBeTreatingPrat = (int.TryParse(inf.Value.ProfessionCode, out nNumCategProf) && nNumCategProf == 10);

			PraticienV3 prat = null;
			// nCab < 1 means "match the card holder": the type, number and key of each
			// practitioner's identifier are joined and compared with the card ID. For example,
			// parts "8", "12345" and "6" match only a CardId of "8123456".
			if (nCab < 1)
			{
				prat = cabInf.Praticiens.FirstOrDefault(x => x.PratW2V3.IdentPraticien.TypeIdentification + x.PratW2V3.IdentPraticien.NumeroIdent + x.PratW2V3.IdentPraticien.Cle == inf.Value.CardId);
			}
			else if (nCab - 1 < cabInf.Praticiens.Count)
			{
				// Otherwise nCab is a 1-based position in the cabinet's practitioner list, so nCab
				// = 2 picks Praticiens[1]. A value past the end leaves prat null and returns the
				// "practitioner not found" error.
				prat = cabInf.Praticiens[nCab - 1];
			}

			if (prat == null)
			{
				_log.Error(string.Format("DMPClientService.CreateDmpConnector - Unable to find prat{0}", nCab));
				return new ResultIC<bool>()
				{
					Err = new ErrorResultIC()
					{
						Status = PeltaTro.DMP.Status.ERROR,
						Context = "Service client Cyvelix/DmpConnect",
						Description = "Impossible de créer le connecteur DMP",
						Details = "Impossible de trouver le praticien correspondant dans Cyvelix",
						TypeDescription = "Software Error"
					}
				};
			}

			// The current situation index is both used to read the situation from the list and
			// sent as PracticeLocationIndex. It must therefore be a valid position in
			// ListeSituation.
			int nIdxCourante = prat.PratW2V3.IdxCouranteSituation;
			SituationPSV3 situation = prat.PratW2V3.ListeSituation[nIdxCourante];

			// A health centre cabinet connects as "ETABLISSEMENT"; every other cabinet connects as
			// "AMBULATOIRE".
			string sLieuExercice = "AMBULATOIRE";
			if (cabInf.CabinetCommun.IsCentreSante)
			{
				sLieuExercice = "ETABLISSEMENT";
			}

			// The DMP server address is read from the global configuration at each call, not
			// cached.
			string sDMPServerTarget = global::CalbeVo.Juliew.DMP.Cyvelix.AbsoluteUri;

			ResultIC<PeltaTro.DMP.DMPCreateConnectorResultIC> result = await CreateDMPConnector(new DMPCreateConnectorCmdIC()
			{
				Session = sessionID,
				DMPServerURL = sDMPServerTarget,
				PIN = pin,
				PracticeLocationIndex = nIdxCourante,
				PracticeSetting = sLieuExercice
				
			});

			// On failure the connector error is forwarded. On success Value is true and Err null,
			// which is what the public operations test before running their command.
			if (result.Value == null || result.Value.Status != Status.OK)
			{
                _log.Error(string.Format("DMPClientService.CreateDmpConnector - Unable to create DMP connector for prat{0} with Icanopee", nCab));
                return new ResultIC<bool>()
				{
					Err = result.Err
				};
			}

			return new ResultIC<bool>()
			{
				Value = true,
				Err = null
			};
		}

		/// <summary>
		/// Get status for requested INSC.
		/// </summary>
		public async Task<ResultIC<DMPStatusResultIC>> GetDMPStatus(string pin, string insc, int nCab = 0)
        {
			ResultIC<DMPStatusResultIC> result;
			// Every public operation uses its own fresh session, so nothing from an earlier call's
			// connector carries over.
			var session = await OpenSession();
			if (session == null || session.Value == null || session.Value.Status != Status.OK)
			{
                // Returning here skips the finally block, so no CloseSession is attempted for a
                // session that never opened.
                _log.Error("DMPClientService.GetDMPStatus - Unable to Open Icanopee session!");
                return new ResultIC<DMPStatusResultIC>()
                {
                    Err     = session.Err,
                    Value   = null
                };
            }

            string sessionID = null;
            try
            {
                // The ID is assigned inside the try so that the finally block closes exactly this
                // session.
                sessionID = session.Value?.Session;

				// Builds the connector for the chosen practitioner; the status query runs only if
				// that succeeded.
				ResultIC<bool> result2 = await CreateDmpConnector(sessionID, pin, nCab);
				if (result2 != null && result2.Value)
				{
					// Get status
					result = await GetDMPStatus(new DMPStatusCmdIC()
					{
						Session = sessionID,
						INSC    = insc
					});
				}
                // If not, give error on return
                else
                {
                    // Carries the connector error to the caller with no status value.
                    result = new ResultIC<DMPStatusResultIC>
                    {
                        Err = result2.Err,
                        Value = null
                    };
                }
            }
            catch (System.Threading.ThreadAbortException TaEx)
            {
                // ResetAbort cancels the pending thread abort, so execution continues into the
                // finally block and the method returns. Unlike the other operations, the result
                // here is null rather than an error object.
                System.Threading.Thread.ResetAbort();
                result = null;
            }
            finally
            {
                // A failed close is only logged; it does not change the result already computed.
                ResultIC<StatusResultIC> closeSessionRes = await CloseSession(sessionID);
                if (closeSessionRes == null || closeSessionRes.Value == null || closeSessionRes.Value.Status != Status.OK)
                {
                    _log.Error("DMPClientService.GetDMPStatus - Unable to close session " + sessionID);
                }
            }

			return result;
		}

		/// <summary>
		/// Used to create a DMPCreate structure from easyDoc data...
		/// </summary>
		public async Task<ResultIC<bool>> CreateDMP(string pin, DMPAdministrativeData administrativeData, VitaleData vData, int nCab = 0)
		{
			// Open session
			ResultIC<bool> result;
			// Same open, connector, command, close sequence as GetDMPStatus, with a boolean
			// result.
			var session = await OpenSession();
			if (session == null || session.Value == null || session.Value.Status != Status.OK)
			{
				_log.Error("DMPClientService.CreateDMP - Unable to Open Icanopee session!");
				return new ResultIC<bool>()
				{
					Err     = session.Err,
					Value   = false
				};
			}

			string sessionID = null;
			try
			{
				sessionID = session.Value?.Session;

				var result2 = await CreateDmpConnector(sessionID, pin, nCab);
				if (result2 != null && result2.Value)
				{
					// Create DMP
					ResultIC<StatusResultIC> createResult = await CreateDMP(new DMPCreateCmdIC()
					{
						Session						= sessionID,
						PatientAdministrativeData	= administrativeData,
						PatientVitaleData			= vData
					});
					// True only when the create command reports OK; its error, if any, is passed
					// through.
					result = new ResultIC<bool>()
					{
						Value	= createResult?.Value?.Status == Status.OK,
						Err		= createResult?.Err
					};
				}
				// If not, give error on return
				else
				{
					result = new ResultIC<bool>
					{
						Err		= result2.Err,
						Value	= false
					};
				}
			}
			catch (System.Threading.ThreadAbortException TaEx)
			{
				System.Threading.Thread.ResetAbort();	// Just do a little bit more things
				// The log line and the error details read administrativeData.PatientData.INSC, so
				// they depend on the administrative data and its patient data being set.
				_log.Error("DMPSessionClientService.CreateDMP - Unable to create DMP for " + sessionID + " : " + administrativeData.PatientData.INSC + " unexpected error", TaEx, false);
				// Builds a local error describing the aborted creation, with Value false, instead
				// of rethrowing.
				result = new ResultIC<bool>()
				{
					Err = new ErrorResultIC()
					{
						Status			= Status.ERROR,
						Context			= "Service client Cyvelix/DmpConnect",
						Description		= "Impossible de créer le DMP ",
						Details			= string.Format("Erreur innatendu pour {0} : {1} - {2}", sessionID, administrativeData.PatientData.INSC, TaEx.Message),
                        TypeDescription	= "Software Error"
                    },
                    Value = false
                };
            }
            finally
            {
                // Runs on every path after a successful open, including the abort path, so the
                // session is released.
                ResultIC<StatusResultIC> closeSessionRes = await CloseSession(sessionID);
                if (closeSessionRes == null || closeSessionRes.Value == null || closeSessionRes.Value.Status != Status.OK)
                {
                    _log.Error("DMPClientService.CreateDMP - Unable to close session " + sessionID);
                }
            }

			return result;
		}

        /// <summary>
        /// Used to update user right to access to a DMP.
        /// </summary>
        public async Task<ResultIC<bool>> UpdateDMPAccess(string insc, AuthAction action, bool IsTreatingPrat, string pin, int nCab = 0)
        {
            // Open session
            ResultIC<bool> result;
            // Same sequence again: open a session, build the connector, run one command, close the
            // session.
            var session = await OpenSession();
            if (session == null || session.Value == null || session.Value.Status != Status.OK)
            {
                _log.Error("DMPClientService.UpdateDMPAccess - Unable to Open Icanopee session!");
                return new ResultIC<bool>()
                {
                    Err = session.Err,
                    Value = false
                };
            }

            string sessionID = null;
            try
            {
                sessionID = session.Value?.Session;

                var result2 = await CreateDmpConnector(sessionID, pin, nCab);
                if (result2 != null && result2.Value)
                {
                    // Update access
                    ResultIC<StatusResultIC> updateResult = await UpdateDMPUserAccess(new DMPUpdateUserAccessCmdIC()
                    {
                        INSC = insc,
                        Session = sessionID,
                        AuthAct = action,
                        IsTreatingPractitionnar = IsTreatingPrat ? 1 : 0
                    });
                    // Value reflects only the update command's status; connector failures are
                    // handled in the else branch.
                    result = new ResultIC<bool>()
                    {
                        Value = updateResult?.Value?.Status == Status.OK,
                        Err = updateResult?.Err
                    };
                }
                // If not, give error on return
                else
                {
                    result = new ResultIC<bool>
                    {
                        Err = result2.Err,
                        Value = false
                    };
                }
            }
            catch (System.Threading.ThreadAbortException TaEx)
            {
                System.Threading.Thread.ResetAbort();	// Just do a little bit more things
                _log.Error("DMPSessionClientService.UpdateDMPAccess - Unable to Update DMP for " + sessionID + " unexpected error", TaEx, false);
                // On a thread abort the caller receives this local error with Value false.
                result = new ResultIC<bool>()
                {
                    Err = new ErrorResultIC()
                    {
                        Status = Status.ERROR,
                        Context = "Service client Cyvelix/DmpConnect",
                        Description = "Impossible de mettre à jour les autorisations",
                        Details = string.Format("Erreur innatendu pour {0} : {1}", sessionID, TaEx.Message),
                        TypeDescription = "Software Error"
                    },
                    Value = false
                };
            }
            finally
            {
                // A close failure is logged but not reported to the caller.
                ResultIC<StatusResultIC> closeSessionRes = await CloseSession(sessionID);
                if (closeSessionRes == null || closeSessionRes.Value == null || closeSessionRes.Value.Status != Status.OK)
                {
                    _log.Error("DMPClientService.UpdateDMPAccess - Unable to close session " + sessionID);
                }
            }

            return result;
        }

        /// <summary>
        /// Used to reset patient access informations.
        /// </summary>
        public async Task<ResultIC<DMPSecretDocumentResultIC>> ResetDMPCreditential(string insc, string email, string mobilePhone, bool returnAsUrlFile, string pin, int nCab = 0)
        {
            // Open session
            ResultIC<DMPSecretDocumentResultIC> result;
            // Result type carries the secret document returned by the reset, so failures return a
            // null Value rather than false.
            var session = await OpenSession();
            if (session == null || session.Value == null || session.Value.Status != Status.OK)
            {
                _log.Error("DMPClientService.ResetDMPCreditential - Unable to Open Icanopee session!");
                return new ResultIC<DMPSecretDocumentResultIC>()
                {
                    Err = session.Err,
                    Value = null
                };
            }

            string sessionID = null;
            try
            {
                sessionID = session.Value?.Session;

                var result2 = await CreateDmpConnector(sessionID, pin, nCab);
                if (result2 != null && result2.Value)
                {
                    // Reset patient access
                    result = await ResetPatientAccessInfo(new DMPResetSecretCmdIC()
                                                {
                                                    INSC = insc,
                                                    Session = sessionID,
                                                    Email = email,
                                                    MobilePhone = mobilePhone,
                                                    ReturnAsFile = returnAsUrlFile ? 1 : 0
                                                });
                }
                // If not, give error on return
                else
                {
                    // Forwards the connector error with no document.
                    result = new ResultIC<DMPSecretDocumentResultIC>
                    {
                        Err = result2.Err,
                        Value = null
                    };
                }
            }
            catch (System.Threading.ThreadAbortException TaEx)
            {
                System.Threading.Thread.ResetAbort();	// Just do a little bit more things
                _log.Error("DMPSessionClientService.ResetDMPCreditential - Unable to Reset access DMP for " + sessionID + " unexpected error", TaEx, false);
                // Local error for an aborted reset; Value stays null.
                result = new ResultIC<DMPSecretDocumentResultIC>()
                {
                    Err = new ErrorResultIC()
                    {
                        Status          = Status.ERROR,
                        Context         = "Service client Cyvelix/DmpConnect",
                        Description     = "Impossible de réinitialiser les identifiants patient.",
                        Details         = string.Format("Erreur innatendu pour {0} : {1}", sessionID, TaEx.Message),
                        TypeDescription = "Software Error"
                    },
                    Value = null
                };
            }
            finally
            {
                // The session is closed whatever the outcome of the reset, once it was opened.
                ResultIC<StatusResultIC> closeSessionRes = await CloseSession(sessionID);
                if (closeSessionRes == null || closeSessionRes.Value == null || closeSessionRes.Value.Status != Status.OK)
                {
                    _log.Error("DMPClientService.ResetDMPCreditential - Unable to close session " + sessionID);
                }
            }

            return result;
        }
    }
}
