using System;
using System.Collections.Generic;
using Ixrozo.Cyvelix.Exception;

namespace Ixrozo.Cyvelix.Business.Communication
{
    /// <summary>
    /// Services that RemotingObject calls for IXVEFENClient. "ErrorGetMessage" is answered here; the
    /// other services (patients, appointments, teeth, windows) act on the application's modules,
    /// which register them by name.
    /// </summary>
    public static class CommunicationServices
    {
        /// <summary>
        /// A service reads its parameters from the dictionary, may add its results to it, and
        /// returns its code (0 on success).
        /// </summary>
        public delegate int CommunicationService(Dictionary<string, object> Params);

        /// <summary>
        /// Messages of the codes that the client and the services return
        /// </summary>
        private static readonly Dictionary<int, string> errorMessages = new Dictionary<int, string>
        {
            { 0, "No error." },
            { -1, "The application could not carry out the request." },
            { -2, "Invalid parameters." },
            { -200, "Cannot reach application, either the application is not started or something blocks the communication." },
        };

        private static readonly Dictionary<string, CommunicationService> services = new Dictionary<string, CommunicationService>();

        /// <summary>
        /// Offers a service of the application to the API
        /// </summary>
        public static void RegisterCommunicationService(string serviceName, CommunicationService service)
        {
            lock (services)
            {
                services[serviceName] = service;
            }
        }

        /// <summary>
        /// Calls the service named ServiceName with Params
        /// </summary>
        /// <returns>Code of the service; -1 when the service is not offered or fails</returns>
        public static object CallCommunicationService(string ServiceName, Dictionary<string, object> Params)
        {
            try
            {
                if (ServiceName == "ErrorGetMessage")
                {
                    return ErrorGetMessage(Params);
                }
                CommunicationService service;
                lock (services)
                {
                    if (ServiceName == null || !services.TryGetValue(ServiceName, out service))
                    {
                        return -1;
                    }
                }
                return service(Params);
            }
            catch (System.Exception ex)
            {
                ExceptionManager.CatchException(ex);
                return -1;
            }
        }

        /// <summary>
        /// Puts the message of Params["ErrorCode"] in Params["ErrorMsg"]; an unknown code gets none
        /// </summary>
        private static int ErrorGetMessage(Dictionary<string, object> Params)
        {
            string message;
            if (!Params.ContainsKey("ErrorCode") || !errorMessages.TryGetValue(Convert.ToInt32(Params["ErrorCode"]), out message))
            {
                return -2;
            }
            Params["ErrorMsg"] = message;
            return 0;
        }
    }
}
