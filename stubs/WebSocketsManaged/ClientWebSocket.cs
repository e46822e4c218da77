// Stand-in for the System.Net.WebSockets.Client.Managed package (not served here): the
// ClientWebSocket of the System.Net.WebSockets.Managed namespace that Cyvelix.WebApi.Client uses.
// It hands every call to the framework's own System.Net.WebSockets.ClientWebSocket.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace System.Net.WebSockets.Managed
{
    public sealed class ClientWebSocket : WebSocket
    {
        private readonly System.Net.WebSockets.ClientWebSocket _inner = new System.Net.WebSockets.ClientWebSocket();

        public ClientWebSocketOptions Options => _inner.Options;

        public Task ConnectAsync(Uri uri, CancellationToken cancellationToken) => _inner.ConnectAsync(uri, cancellationToken);

        public override WebSocketCloseStatus? CloseStatus => _inner.CloseStatus;
        public override string CloseStatusDescription => _inner.CloseStatusDescription;
        public override WebSocketState State => _inner.State;
        public override string SubProtocol => _inner.SubProtocol;

        public override void Abort() => _inner.Abort();

        public override Task CloseAsync(WebSocketCloseStatus closeStatus, string statusDescription, CancellationToken cancellationToken)
            => _inner.CloseAsync(closeStatus, statusDescription, cancellationToken);

        public override Task CloseOutputAsync(WebSocketCloseStatus closeStatus, string statusDescription, CancellationToken cancellationToken)
            => _inner.CloseOutputAsync(closeStatus, statusDescription, cancellationToken);

        public override Task<WebSocketReceiveResult> ReceiveAsync(ArraySegment<byte> buffer, CancellationToken cancellationToken)
            => _inner.ReceiveAsync(buffer, cancellationToken);

        public override Task SendAsync(ArraySegment<byte> buffer, WebSocketMessageType messageType, bool endOfMessage, CancellationToken cancellationToken)
            => _inner.SendAsync(buffer, messageType, endOfMessage, cancellationToken);

        public override void Dispose() => _inner.Dispose();
    }
}
