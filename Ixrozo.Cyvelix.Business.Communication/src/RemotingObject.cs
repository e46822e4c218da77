/*
 * Exposes one remotable object that runs a named communication service and returns the caller's
 * parameter dictionary with the service result added.
 */
using System;
using System.Collections.Generic;

namespace Ixrozo.Cyvelix.Business.Communication
{
    public class RemotingObject : MarshalByRefObject
    {
        /// <summary>
        /// Appel d'une fonction dans les services
        /// </summary>
        public Dictionary<string, Object> CallService(string ServiceName, Dictionary<string, Object> Params)
        {
            // The service runs before the key is added, and Add throws if Params already holds
            // "ReturnValue".
            Params.Add("ReturnValue", CommunicationServices.CallCommunicationService(ServiceName, Params));
            return Params;
        }
    }
}
