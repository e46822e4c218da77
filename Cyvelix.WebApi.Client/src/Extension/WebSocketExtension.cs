/*
 * Adds UTF-8 text send and receive helpers to ClientWebSocket. SendAsync encodes a string and
 * sends it as one final text frame. ReceiveAsync reads frame after frame and appends the decoded
 * text until the end of the message, so a message split over several frames comes back as one
 * string.
 */
using System;
using System.Linq;
using System.Text;
using System.Net.WebSockets.Managed;
using System.Threading;
using System.Threading.Tasks;

namespace Cyvelix.WebApi.Client.Extension
{
    public static class WebSocketExtension
    {
        public static async Task SendAsync(this ClientWebSocket ws, string data, CancellationTokenSource cts)
        {
            var bytes = Encoding.UTF8.GetBytes(data);
            var arraySegment = new ArraySegment<byte>(bytes);
            await ws.SendAsync(arraySegment, System.Net.WebSockets.WebSocketMessageType.Text, true, cts.Token);
        }

        public static async Task<string> ReceiveAsync(this ClientWebSocket ws, CancellationTokenSource cts)
        {
            System.Net.WebSockets.WebSocketReceiveResult socketResult = null;

            var answer = new StringBuilder();

            do
            {
                // A fresh 64 KB buffer is allocated for each frame, and only its first Count bytes
                // are decoded.
                var buffer = new byte[64 * 1024];
                var arraySegment = new ArraySegment<byte>(buffer, 0, buffer.Length);
                socketResult = await ws.ReceiveAsync(arraySegment, cts.Token);

                // Binary or close frames are not appended and they end the loop, so a close
                // returns whatever text was gathered so far, possibly an empty string.
                if (socketResult != null && socketResult.MessageType == System.Net.WebSockets.WebSocketMessageType.Text)
                    answer.Append(Encoding.UTF8.GetString(buffer, 0, socketResult.Count));

            } while (socketResult != null && socketResult.MessageType == System.Net.WebSockets.WebSocketMessageType.Text && !socketResult.EndOfMessage);

            return answer.ToString();
        }
    }
}
