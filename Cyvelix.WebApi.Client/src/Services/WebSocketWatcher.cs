/*
 * Keeps one WebSocket open and raises an event for each status message the server pushes.
 * StartWatcher connects through Create, sends a start message and waits for the first reply. If
 * that reply has no error, a background task keeps receiving, raises StatusChanged for each OK
 * message, and pauses between receives. When that loop ends with the socket in a state other than
 * CloseReceived or Closed, WatcherAborted is raised. ReceiveAsync turns each incoming message into
 * a ResultIC<T>, in the same way as WebSocketClientService. Dispose cancels the loop token and
 * disposes the socket.
 */
using CalbeVo.Diagnostic;
using Cyvelix.WebApi.Client.Extension;
using Newtonsoft.Json;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Net.WebSockets;
using System.Net.WebSockets.Managed;
using PeltaTro.DMP;
using ClientWebSocket = System.Net.WebSockets.Managed.ClientWebSocket;

namespace Cyvelix.WebApi.Client.Services
{
    public class WebSocketWatcher<T> : IWebSocketListener<T>, IDisposable
    {
        /// <summary>
        /// Its Uri is the connect target and appears in logs and error details.
        /// </summary>
        private IProxyConfiguration _conf;
        private ILogManager _log;
        /// <summary>
        /// One socket for the lifetime of the instance. It is created in the constructor, connected
        /// by Create, used by StartWatcher, the receive loop and ReceiveAsync, and disposed in
        /// Dispose.
        /// </summary>
        private readonly ClientWebSocket _ws;
        /// <summary>
        /// Has no timer; only Dispose cancels it, which stops the loop and interrupts its pause.
        /// </summary>
        private CancellationTokenSource _cancelWatcherToken = new CancellationTokenSource();
        /// <summary>
        /// Raised from the background loop, so handlers run off the thread that called
        /// StartWatcher.
        /// </summary>
        public event EventHandler<T> StatusChanged;
        /// <summary>
        /// Raised once, when the receive loop exits with the socket neither CloseReceived nor
        /// Closed.
        /// </summary>
        public event EventHandler WatcherAborted;

        public WebSocketWatcher(IProxyConfiguration configuration, ILogManager logger)
        {
            _conf = configuration;
            _log = logger;
            _ws = new ClientWebSocket();
        }

     
        /// <summary>
        /// Connects the shared socket within the given time. It returns true only when the socket
        /// is Open; every failure is logged and becomes false.
        /// </summary>
        private async Task<bool> Create(int timeout = 30000)
        {
            var uri = _conf.Uri.ToString();
            // Set before ConnectAsync so the header is part of the handshake.
            _ws.Options.SetRequestHeader("Origin", "www.client.example");

            using (var cts = new CancellationTokenSource(timeout))
            {
                try
                {
                    await _ws.ConnectAsync(_conf.Uri, cts.Token);
                    // A connect that completes without reaching Open counts as a failure.
                    if (_ws.State != WebSocketState.Open)
                    {
                        _log.Error($"Web Socket watcher not Connected - {_conf.Uri}/{_ws.State}");
                        return false;
                    }
                }
                catch (OperationCanceledException)
                {
                    _log.Error($"Web Socket watcher connection Timeout reached {timeout}");
                    return false;
                }
                catch (AggregateException ax)
                {
                    string sMessage = "";
                    foreach (var ex in ax.Flatten().InnerExceptions)
                    {
                        _log.Error("Web Socket unexpected exception " + ex.Message);
                        sMessage += ex.Message;
                    }
                    return false;
                }
                catch (Exception e)
                {
                    _log.Error("Web Socket watcher unexpected exception " + e.Message);
                    return false;
                }
            }

            _log.Info($"Web Socket watcher Connected - {_conf.Uri}");
            return true;
        }

        /// <summary>
        /// Démarre une writcher sur le web socket 
        /// </summary>
        /// <param name="data">Un object définissant les informations et jetons pour démarrer le watcher</param>
        /// <param name="timeoutInMs"></param>
        /// <returns>Result Type</returns>
        
        public async Task<ResultIC<T>> StartWatcher(object data, int timeoutInMs = 30000, int wathcerMinimumSpanInSeconds = 2)
        {
            // Create runs with its own 30000 ms default, not timeoutInMs.
            var result = await Create();
            if (result)
            {
                //start watcher
                var sdata = JsonConvert.SerializeObject(data);

                // This timer covers only the send of the start message; ReceiveAsync below uses
                // its own 30000 ms default.
                using (var cts = new CancellationTokenSource(timeoutInMs))
                {
                    try
                    {
                        //send message to start session
                        await _ws.SendAsync(sdata, cts);
                        // The first reply answers the start message, and its outcome decides
                        // whether watching begins.
                        var response = await ReceiveAsync();
                        // The loop task is started only on an error-free start reply and is not
                        // awaited, so StartWatcher returns this first reply while the loop keeps
                        // running.
                        if (response.Err==null)
                        {
                            //start watching socket
                            Task.Run(async () =>
                                {
                                    // Keeps running until Dispose cancels the token or the socket
                                    // leaves the Open, CloseSent and Connecting states.
                                    while (!_cancelWatcherToken.Token.IsCancellationRequested 
                                        && (_ws.State == WebSocketState.Open || _ws.State == WebSocketState.CloseSent || _ws.State == WebSocketState.Connecting))
                                    {
                                        // While the socket is still Connecting nothing is read;
                                        // the loop only waits out the pause.
                                        if (_ws.State != WebSocketState.Connecting)
                                        {

                                            // Each receive waits without a timeout, since cancelling
                                            // a receive aborts the socket; an error reply gives a
                                            // null Value and is skipped, so the loop keeps going.
                                            var r = await ReceiveAsync(Timeout.Infinite);
                                            // Value is non-null only for an OK message, so errors
                                            // and blank replies raise no event.
                                            if (r != null && r.Value != null)
                                                StatusChanged?.Invoke(this, r.Value);
                                        }
                                        // Pause between receives; with the default of 2, there is
                                        // at least 2 seconds between the end of one receive and
                                        // the start of the next.
                                        await Task.Delay(TimeSpan.FromSeconds(wathcerMinimumSpanInSeconds), _cancelWatcherToken.Token);
                                    }
                                    // True for every state other than CloseReceived and Closed,
                                    // Aborted included.
                                    if (_ws.State == WebSocketState.Aborted || (_ws.State != WebSocketState.CloseReceived && _ws.State != WebSocketState.Closed))
                                    {
                                        WatcherAborted?.Invoke(this, new EventArgs());
                                    }
                                 
                                }); ;
                               
                        }
                        // Returned whether or not the loop was started; callers check Err to know
                        // whether watching began.
                        return response;
                    }
                    catch (OperationCanceledException)
                    {
                        // ReceiveAsync catches its own errors, so exceptions reaching these
                        // handlers come from serializing or sending the start message.
                        _log.Error($"Web Socket watcher connection Timeout reached {timeoutInMs}");
                        return new ResultIC<T>
                        {
                            Value = default(T),
                            Err = new ErrorResultIC
                            {
                                Context = "WebSocketWatcher",
                                Description = "Timeout!",
                                Status = Status.ERROR,
                                Details = $"Time out exceed {timeoutInMs}",
                                TypeDescription = "Web socket client Error"
                            }
                        };
                    }
                    catch (AggregateException ax)
                    {
                        string sMessage = "";
                        foreach (var ex in ax.Flatten().InnerExceptions)
                        {
                            _log.Error("Web Socket unexpected exception " + ex.Message);
                            sMessage += ex.Message;
                        }
                        return new ResultIC<T>
                        {
                            Value = default(T),
                            Err = new ErrorResultIC()
                            {
                                Context = "WebSocketWatcher",
                                Description = "Unexpected Exception!",
                                Status = Status.ERROR,
                                Details = sMessage ?? "",
                                TypeDescription = "Web socket client Error"
                            }
                        };
                    }
                    catch (Exception e)
                    {
                        _log.Error("Web Socket watcher unexpected exception " + e.Message);
                        return new ResultIC<T>
                        {
                            Value = default(T),
                            Err = new ErrorResultIC()
                            {
                                Context = "WebSocketWatcher",
                                Description = "Unexpected Exception!",
                                Status = Status.ERROR,
                                Details = e.Message ?? "",
                                TypeDescription = "Web socket client Error"
                            }
                        };
                    }
                }
            }

            // Reached only when Create returned false.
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

        
        /// <summary>
        /// The token is cancelled before the socket is disposed so the loop sees the cancellation;
        /// then the token source and the socket are released.
        /// </summary>
        public void Dispose()
        {
            _cancelWatcherToken?.Cancel();
            _cancelWatcherToken?.Dispose();
            _ws?.Dispose();
        }

        /// <summary>
        /// Reads one message through the shared socket. Timeout.Infinite (-1) makes the token
        /// source never fire, which the receive loop relies on.
        /// </summary>
        private async Task<ResultIC<T>> ReceiveAsync(int timeout = 30000)
        {
            using (var cts = new CancellationTokenSource(timeout))
            {
                ErrorResultIC errCatched = null;
                try
                {
                    var json = await _ws.ReceiveAsync(cts);
                    // A blank reply skips both branches and leaves errCatched null, so the final
                    // return carries neither Value nor Err; StartWatcher then treats it as
                    // success.
                    if (!string.IsNullOrWhiteSpace(json))
                    {
                        JsonSerializerSettings deserializeSettings = new JsonSerializerSettings();
                        deserializeSettings.MissingMemberHandling = MissingMemberHandling.Ignore;

                        var newDMP = JsonConvert.DeserializeObject<T>(json, deserializeSettings);
                        // As in WebSocketClientService, T must derive from StatusResultIC, or the
                        // null from the as cast throws and is reported as an unexpected exception.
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
                            // A non-OK reply is parsed again as an error description. A null parse
                            // falls through to the final return with Err left null.
                            var ex = JsonConvert.DeserializeObject<ErrorResultIC>(json, deserializeSettings);
                            if (ex != null)
                            {
                                _log.Error("WebSocketWatcher - " + ex.Description + ":" + ex.Details);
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
                       
                        _log.Error("Web Socket unbale convert answer");
                    }
                }
                catch (OperationCanceledException )
                {
                    // Raised when the token's timer fires during the receive.
                    _log.Error($"WebSocketWatcher - Web Socket Timeout reached {timeout}");
                    errCatched =new ErrorResultIC
                                    {
                                        Context = "WebSocketWatcher",
                                        Description = "Timeout!",
                                        Status = Status.ERROR,
                                        Details = $"Time out exceed {timeout}",
                                        TypeDescription = "Web socket client Error"
                                    };
                    
                }
                catch (AggregateException ax)
                {
                    // The inner messages are concatenated with no separator, as in
                    // WebSocketClientService.
                    string sMessage = "";
                    foreach (var ex in ax.Flatten().InnerExceptions)
                    {
                        _log.Error("WebSocketWatcher - Web Socket unexpected exception " + ex.Message);
                        sMessage += ex.Message;
                    }
                        errCatched = new ErrorResultIC
                                            {
                                                Context = "WebSocketWatcher",
                                                Description = "Unexpected Exception!",
                                                Status = Status.ERROR,
                                                Details = sMessage ?? "",
                                                TypeDescription = "Web socket client Error"
                                            };
                    
                }
                catch (Exception e)
                {
                    _log.Error("WebSocketWatcher - Web Socket unexpected exception " + e.Message);
                    errCatched =  new ErrorResultIC
                                        {
                                            Context = "WebSocketWatcher",
                                            Description = "Unexpected Exception!",
                                            Status = Status.ERROR,
                                            Details = e.Message ?? "",
                                            TypeDescription = "Web socket client Error"
                                        };
                }
                // Common exit for exceptions and for blank or unparseable replies: Value is
                // default(T), and Err is whatever the catches set, possibly null.
                return new ResultIC<T>
                {
                    Value = default(T),
                    Err = errCatched
                };
            }
        }
    }
}
