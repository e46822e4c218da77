/*
 * Declares the OblaDor hub client's operation and not-connected exceptions, both plain Exception
 * subclasses whose constructors only forward their arguments to the base class.
 */
using Microsoft.AspNetCore.Http.Connections.Client;
using Microsoft.AspNetCore.SignalR.Client;
using System;
using System.Timers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http.Headers;
using CalbeVo;
using PeltaTro;

namespace Cyvelix.WebApi.Client
{
    public class OblaDorHubClientOperationException : Exception
    {
        /// <summary>
        /// Without arguments, Exception supplies its default message.
        /// </summary>
        public OblaDorHubClientOperationException() : base () { }
        public OblaDorHubClientOperationException(string message) : base(message) { }
        public OblaDorHubClientOperationException(string message, Exception inner) : base(message, inner) { }
    }
    
    /// <summary>
    /// A separate sibling type, so a catch for one does not intercept the other.
    /// </summary>
    public class OblaDorHubClientNotConnectedException : Exception
    {
        public OblaDorHubClientNotConnectedException() : base() { }
        public OblaDorHubClientNotConnectedException(string message) : base(message) { }
        public OblaDorHubClientNotConnectedException(string message, Exception inner) : base(message, inner) { }
    }
}
