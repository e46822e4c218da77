/*
 * Sends a LoggeurWeb entry as JSON by POST to a fixed logging endpoint through the injected
 * IRestClient, and reports the outcome as a bool instead of throwing.
 */
using CalbeVo.Diagnostic;
using CalbeVo.Extensions;
using CalbeVo.Net;
using PeltaTro.Sauron;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace Cyvelix.WebApi.Client.Services
{
    public class CyvelixInterneService : ICyvelixInterneService
    {
        #region Fields

        private const string API_BASE = @"http://logservice.example";
        private const string API_SERVICE_BASE = @"api/Loggeurs/";
        #endregion

        #region Properties

        protected IRestClient RestClient { get; }
        protected ILogManager Logger { get; }
        #endregion

        #region Constructors

        public CyvelixInterneService(IRestClient restClient, ILogManager logger)
        {
            this.RestClient = restClient;
            this.Logger = logger;

            Logger.Info("Construction de CyvelixInterneService");
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// A null log becomes ArgumentException and is caught like any POST failure, so every
        /// failure is logged and returns false; null properties are left out of the JSON body.
        /// </summary>
        public async Task<bool> AddLogger(LoggeurWeb log)
        {
            try
            {
                if (log is null)
                    throw new ArgumentException("L'information est invalide");

                await RestClient.POST($"{new Uri(API_BASE).Combine(API_SERVICE_BASE)}", JsonConvert.SerializeObject(log, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }), 10, default, "Bearer");

                return true;
            }
            catch (Exception ex)
            {
                Logger?.Error("Echec de l'ajout d'une info de loggeurWeb", ex);

                return false;
            }
        }
        #endregion

    }
}
