#region Using

using AssistantContext;
using BridgeToolLib.Model;
using GalaSoft.MvvmLight.Messaging;
using CalbeVo.Diagnostic;
using Cyvelix.WebApi.Client.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

#endregion

namespace BridgeToolLib.Data
{
    /// <summary>
    /// Classe de gestion de l'accès à la base de données - hors mode DEMO (Repository Pattern)
    /// </summary>
    public class DataAccess : IDataAccess
    {
        #region Variables
        /// <summary>
        /// Message token sent to the interface when bridge codes are missing; receivers match on
        /// this exact string.
        /// </summary>
        public const string ccam_error_code_name = "MISSING_CCAM_CODES_ERROR";
        /// <summary>
        /// Token sent at the start of each refresh so the interface can clear a previous
        /// missing-codes notice.
        /// </summary>
        public const string ccam_ok_code_name = "CCAM_CODES_ERROR_OK";

        private readonly IDataProvider _prov;
        private readonly IContext _context;
        private readonly ILogManager _logger;
        private readonly IActeParamService _acteParamService;
        /// <summary>
        /// True only while RefreshDataAsync runs, so the same missing-codes value is announced
        /// again during a refresh.
        /// </summary>
        private bool bRefresh = false;
        private string missingCodes = "";

        #endregion

        #region Constructeur

        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="context">Le contexte Cyvelix</param>
        /// <param name="logger">Le gestionnaire de logs</param>
        /// <param name="acteParamService">Le service d'accès aux données d'actes</param>
        public DataAccess(IContext context, ILogManager logger,IActeParamService acteParamService)
        {
            _context = context;
            _logger = logger;
            _acteParamService = acteParamService;
            _prov = new CyvelixV3DataFactory(_context, _logger,_acteParamService);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Lance le message d'erreur si des codes sont manquants
        /// </summary>
        public string MissingCCAMCodes
        {
            get => missingCodes;
            set
            {
                // Unchanged values are ignored outside a refresh, so a repeated list is sent and
                // logged once.
                if (string.Compare(value, missingCodes) != 0 || bRefresh)
                {
                    // An empty value is stored without a message; the interface is only cleared by
                    // the token sent in RefreshDataAsync.
                    if (string.Compare(value, "") != 0)
                    {
                        Messenger.Default.Send(new NotificationMessage<string>(null, value, DataAccess.ccam_error_code_name));
                        _logger.Info("BridgeToolDAL - Les codes CCAM suivants n'ont pas été trouvés dans la base de Cyvelix : " + value);
                    }
                    missingCodes = value;
                }
            }
        }

        #endregion

        #region Méthodes

        /// <summary>
        /// Rafraichit les données
        /// </summary>
        /// <returns>Code de rechargement des données</returns>
        async public Task<int> RefreshDataAsync()
        {
            bRefresh = true;
            int res = 0;
            try
            {
                // The clear notice goes out before reloading, so any missing-codes message sent
                // during the reload arrives after it.
                Messenger.Default.Send(new NotificationMessage<string>(null, "", ccam_ok_code_name));

                res = await _prov.RefreshDataAsync();


                return res;
            }
            catch(Exception e)
            {
                // Failures are logged and swallowed; the caller gets 0, which cannot be told apart
                // from a refresh that found no codes.
                _logger.Error("BridgeToolLib - DataAccess", e, false);
                return res;
            }
            finally
            {
                // Reset in finally so a failed refresh does not leave later equal values being
                // re-announced.
                bRefresh = false;
            }
        }

        /// <summary>
        /// Récupère tous les actes de bridges depuis la base de données
        /// </summary>
        /// <returns></returns>
        async public Task<List<ActeElementCCAM>> GetDataActesAsync()
        {
            // The provider loads lazily on the first call and serves its cached list after that.
            return await _prov.GetDataAsync();
        }

        /// <summary>
        /// Récupère un acte du modèle à partir du code passer en param
        /// </summary>
        /// <param name="codeCCAM">Code ccam de type string</param>
        /// <returns>Un acte du modèle</returns>
        async public Task<List<ActeElementCCAM>> GetActesFromCodeAsync(string codeCCAM)
        {
            // Case-insensitive match on the code; several entries may share one code, so a list is
            // returned. A null codeCCAM throws.
            return ((await GetDataActesAsync()) ?? new List<ActeElementCCAM>()).Where(acte => 
            string.Compare(acte.CodeCCAMStr.ToLowerInvariant(), codeCCAM.ToLowerInvariant()) == 0).ToList();
        }
        #endregion
    }
}
