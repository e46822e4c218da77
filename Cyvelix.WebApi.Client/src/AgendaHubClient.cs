/*
 * Defines two unrelated exception types, each deriving straight from Exception with the three
 * standard constructors, so handlers can catch each case separately.
 */
using System;
using System.Timers;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.AspNetCore.Http.Connections.Client;
using CalbeVo;
using PeltaTro;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http.Headers;

namespace Cyvelix.WebApi.Client
{
    public class AgendaHubClientOperationException : Exception
    {
        public AgendaHubClientOperationException() : base() { }
        public AgendaHubClientOperationException(string message) : base(message) { }
        /// <summary>
        /// Passing inner keeps the underlying error available as InnerException.
        /// </summary>
        public AgendaHubClientOperationException(string message, Exception inner) : base(message, inner) { }
    }
    
    /// <summary>
    /// Catching the operation exception never catches this type, since neither derives from the
    /// other.
    /// </summary>
    public class AgendaHubClientNotConnectedException : Exception
    {
        public AgendaHubClientNotConnectedException() : base() { }
        public AgendaHubClientNotConnectedException(string message) : base(message) { }
        public AgendaHubClientNotConnectedException(string message, Exception inner) : base(message, inner) { }
    }
}
