/*
 * Performs one request/response exchange over a WebSocket. Each call opens a new managed
 * ClientWebSocket, connects to the configured Uri, sends one text message, reads frames until the
 * end of the reply, and parses it as T. T is expected to be a StatusResultIC: an OK status gives
 * the value, and otherwise the same text is read as an ErrorResultIC. Every outcome is wrapped in
 * a ResultIC<T>, with Err set on any failure, timeout or unusable reply. The object overloads
 * serialize to JSON and call the string versions, and Send keeps only Value.
 */
using CalbeVo.Diagnostic;
using PeltaTro.DMP;
using Cyvelix.WebApi.Client.Extension;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net.WebSockets;
using System.Net.WebSockets.Managed;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ClientWebSocket = System.Net.WebSockets.Managed.ClientWebSocket;


namespace Cyvelix.WebApi.Client.Services
{
    /// <summary>
    /// Service web socket qui va recevoir un transformer un object en string avant d'envoyer un object 
    /// sur le serveur web socket et recevoir l'object avec les resultat 
    /// </summary>
    public class WebSocketClientService<T> : IWebSocketCon<T>
    {
        /// <summary>
        /// Its Uri is both the connect target and the address written in logs and error details.
        /// </summary>
        private IProxyConfiguration _conf;
        private  ILogManager _log;
        
        public WebSocketClientService(IProxyConfiguration configuration, ILogManager logger)
        {
            _conf = configuration;
            _log = logger;
        }

       /// <summary>
       /// Service générique d'envoi d'une requete sur un serveur Web socket et réceptionner une réponse
       /// </summary>
       /// <param name="data">Donnée à transmettre souvent un object sérialisable </param>
       /// <returns></returns>
        public async Task<ResultIC<T>> SendWithResult(string data, int timeoutInMs = 5000)
        {
            // A new socket per call, disposed when the call returns, so no connection outlives a
            // call.
            using (var _ws = new ClientWebSocket())
            {
                // One token covers the connect, the send and every receive, so timeoutInMs bounds
                // the whole exchange: with 5000, a slow connect leaves less time for the reply.
                using (var cts = new CancellationTokenSource(timeoutInMs))
                {
                    ErrorResultIC errCatched = null;

                    try
                    {
                        var uri = _conf.Uri.ToString();
                        // Set before ConnectAsync so it is part of the handshake request.
                        _ws.Options.SetRequestHeader("Origin", "www.client.example");
                        await _ws.ConnectAsync(_conf.Uri, cts.Token);
                        // A connect that completes without reaching Open returns an error carrying
                        // the actual state.
                        if (_ws.State != WebSocketState.Open)
                        {
                            _log.Error($"Web Socket unbale to connect - {_ws.State} - {_conf.Uri}");
                            return new ResultIC<T>
                            {
                                Value = default(T),
                                Err = new ErrorResultIC()
                                {
                                    Context = "WebSocketClientService",
                                    Description = "Unable to connect!",
                                    Status = Status.ERROR,
                                    Details = $"State : {_ws.State} - On : {_conf.Uri}",
                                    TypeDescription = "Web socket client Error"
                                }
                            };
                        }
                        else
                        {
                                _log.Info($"Web Socket Connected - {_conf.Uri}");
                                _log.Debug("DMP_SEND", data);
                                // The whole payload is sent as one final text frame (endOfMessage
                                // true).
                                var buffer = new ArraySegment<byte>(Encoding.UTF8.GetBytes(data));
                                
                                await _ws.SendAsync(buffer, WebSocketMessageType.Text, true, cts.Token);
                                   WebSocketReceiveResult rslt = null;
                                   var answer = new StringBuilder();
                                   var decoder = Encoding.UTF8.GetDecoder();
                                    // Frames are read until a text frame marks the end of the
                                    // message. A binary or close frame stops the loop without
                                    // being decoded.
                                    do {
                                            // A fresh 64 KiB buffer per frame; only rslt.Count
                                            // bytes of it are valid, and longer replies take
                                            // several iterations.
                                            byte[] receivedBytes = new byte[65536];
                                            var rBuffer = new ArraySegment<byte>(receivedBytes, 0, receivedBytes.Length);
                                            rslt = await _ws.ReceiveAsync(rBuffer, cts.Token);
                                            if(rslt != null && rslt.MessageType == WebSocketMessageType.Text)
                                            {
                                                // One decoder spans all chunks, so a multi-byte
                                                // UTF-8 character split between two chunks is kept
                                                // whole.
                                                var chars = new char[decoder.GetCharCount(receivedBytes, 0, rslt.Count, rslt.EndOfMessage)];
                                                decoder.GetChars(receivedBytes, 0, rslt.Count, chars, 0, rslt.EndOfMessage);
                                                answer.Append(chars);
                                            }
                                    }
                                    while (rslt != null && rslt.MessageType == WebSocketMessageType.Text && !rslt.EndOfMessage);

                                    // A blank answer, for example when a close frame arrives
                                    // first, is logged with the last message type and ends as an
                                    // "Invalid answer!" error.
                                    if (!string.IsNullOrWhiteSpace(answer.ToString()))
                                    {
                                        _log.Debug("DMP_RECV", answer.ToString());
                        
                                    JsonSerializerSettings deserializeSettings = new JsonSerializerSettings();
                                    // JSON properties that have no matching member on T are
                                    // skipped instead of failing the parse.
                                    deserializeSettings.MissingMemberHandling = MissingMemberHandling.Ignore;

                                    var newDMP = JsonConvert.DeserializeObject<T>(answer.ToString(), deserializeSettings);
                                        // T must derive from StatusResultIC. Otherwise the as cast
                                        // yields null, and reading Status throws, which the
                                        // general catch reports as an unexpected exception.
                                        if (newDMP != null && (newDMP as StatusResultIC).Status == Status.OK)
                                        {
                                            return new ResultIC<T>
                                            {
                                                Value = newDMP,
                                                Err = null
                                            };
                                        }
                                        else
                                        {
                                            // A non-OK reply is read again as an error
                                            // description. If that parse also gives null, control
                                            // falls through to the "Invalid answer!" result.
                                            var ex = JsonConvert.DeserializeObject<ErrorResultIC>(answer.ToString(), deserializeSettings);
                                            if (ex != null)
                                            {
                                                _log.Error("WebSocketClientService - " + ex.Description + ":" + ex.Details);
                                                return new ResultIC<T>
                                                {
                                                    Value = default(T),
                                                    Err = ex
                                                };
                                            }
                                        }
                                    }
                                    else
                                    {
                                        _log.Error($"Web Socket unbale convert answer of type {rslt?.MessageType}");
                                    }
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        // Raised when the token's timer fires during connect, send or receive;
                        // TaskCanceledException derives from this type, so it lands here too.
                        _log.Error($"Web Socket Timeout reached {timeoutInMs}");
                        errCatched = new ErrorResultIC
                                            {
                                                Context = "WebSocketClientService",
                                                Description = "Timeout!",
                                                Status = Status.ERROR,
                                                Details = "error sending " + data,
                                                TypeDescription = "Web socket client Error"
                                            };
                        
                    }
                    catch (AggregateException ax)
                    {
                        // The inner messages are joined with no separator; for example, "A" and
                        // "B" give "AB".
                        string sMessage = "";
                        foreach (var ex in ax.Flatten().InnerExceptions)
                        {
                            _log.Error("Web Socket unexpected exception " + ex.Message);
                            sMessage += ex.Message;
                        }
                            errCatched = new ErrorResultIC
                                                {
                                                    Context = "WebSocketClientService",
                                                    Description = "Unexpected Exception!",
                                                    Status = Status.ERROR,
                                                    Details = sMessage ?? "",
                                                    TypeDescription = "Web socket client Error"
                                                };
                        
                    }
                    catch (Exception e)
                    {
                        _log.Error("Web Socket unexpected exception " + e.Message);
                        errCatched = new ErrorResultIC
                                            {
                                                Context = "WebSocketClientService",
                                                Description = "Unexpected Exception!",
                                                Status = Status.ERROR,
                                                Details = e.Message ?? "",
                                                TypeDescription = "Web socket client Error"
                                            };
                    }
                    // With no exception, errCatched is still null here, so an error describing the
                    // invalid answer is set.
                    if (errCatched == null)
                    {
                        errCatched = new ErrorResultIC
                                            {
                                                Context = "WebSocketClientService",
                                                Description = "Invalid answer!",
                                                Status = Status.ERROR,
                                                Details = "error sending " + data,
                                                TypeDescription = "Web socket client Error"
                                            };
                    }
                    // Common exit for every failure path: Value is default(T) and Err describes
                    // the failure.
                    return new ResultIC<T>
                    {
                        Value = default(T),
                        Err = errCatched
                    };
                }
            }
        }

        /// <summary>
        /// Defaults to 30000 ms where the string overload uses 5000. The object is serialized to
        /// JSON and handed to the string overload.
        /// </summary>
        public Task<ResultIC<T>> SendWithResult(object data, int timeout = 30000)
        {
            var sData = JsonConvert.SerializeObject(data);
            return SendWithResult(sData, timeout );
        }








        /// <summary>
        /// Err is discarded, so a failure shows only as default(T), for example null for a
        /// reference type.
        /// </summary>
        public async Task<T> Send(string data, int timeoutInMs = 5000)
        {
            var result = await SendWithResult(data, timeoutInMs);
            return result.Value;
        }

        /// <summary>
        /// Serializes to JSON and calls the string Send, so failures again come back as default(T).
        /// </summary>
        public Task<T> Send(object data, int timeout = 30000)
        {
            var sData = JsonConvert.SerializeObject(data);
            return Send(sData, timeout);
        }

    }

}
