// Stand-in for the CyvelixTab signature tablet server (device and server outside the project).
// Serves the routes SelbeRa calls on http://127.0.0.1:port/root/, keeping sessions, uploaded PDFs
// and their signature zones in memory. The tablet signs a document when it is asked for it back:
// the PDF comes back with one signature line appended per zone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CyvelixTabServer
{
    public class TabletServer : IDisposable
    {
        private class Session
        {
            public uint Id;
            public JToken Cabinet;
            public JArray Patients;
            public Guid Device;
            public Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
            public Dictionary<string, JObject> Contents = new Dictionary<string, JObject>();
        }

        private HttpListener _listener;
        private readonly bool _fixedPort;
        private readonly Dictionary<uint, Session> _sessions = new Dictionary<uint, Session>();
        private readonly object _lock = new object();
        private uint _lastId;

        public int Port { get; private set; }
        public string Root { get; private set; }

        /// <summary>
        /// The tablets this server knows: id, name and whether it is available.
        /// </summary>
        public List<JObject> Devices { get; } = new List<JObject>();

        public TabletServer(string root, int port = 0)
        {
            Root = root;
            _fixedPort = port > 0;
            Port = _fixedPort ? port : FreePort();
        }

        public Guid AddDevice(string name, bool available)
        {
            Guid id = Guid.NewGuid();
            Devices.Add(new JObject { ["id"] = id, ["name"] = name, ["available"] = available });
            return id;
        }

        /// <summary>
        /// Without a port given, a port taken meanwhile by another program is replaced by a free one.
        /// </summary>
        public void Start()
        {
            for (int attempt = 0; ; attempt++)
            {
                _listener = new HttpListener();
                _listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/{1}/", Port, Root));
                try
                {
                    _listener.Start();
                    break;
                }
                catch (Exception ex) when ((ex is SocketException || ex is HttpListenerException) && !_fixedPort && attempt < 5)
                {
                    _listener.Close();
                    Port = FreePort();
                }
            }
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private static int FreePort()
        {
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            int port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            return port;
        }

        private void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            try
            {
                string path = context.Request.Url.AbsolutePath.Substring(Root.Length + 2);
                string query = Uri.UnescapeDataString(context.Request.Url.Query.TrimStart('?'));
                byte[] body;
                using (var memory = new MemoryStream())
                {
                    context.Request.InputStream.CopyTo(memory);
                    body = memory.ToArray();
                }
                lock (_lock)
                {
                    Route(context.Response, path, query, body);
                }
            }
            catch (Exception ex)
            {
                Error(context.Response, 500, 1, ex.Message);
            }
            finally
            {
                context.Response.Close();
            }
        }

        private void Route(HttpListenerResponse response, string path, string query, byte[] body)
        {
            JArray args = path.StartsWith("contentfile/") ? new JArray()
                        : body.Length > 0 ? JArray.Parse(Encoding.UTF8.GetString(body))
                        : query.StartsWith("[") ? JArray.Parse(query) : new JArray();

            if (path == "devicemanager.getlist")
            {
                Result(response, new JArray(Devices.Cast<object>().ToArray()));
            }
            else if (path == "sessionmanager.create")
            {
                var session = new Session { Id = ++_lastId, Cabinet = args[0], Patients = (JArray)args[1] };
                _sessions[session.Id] = session;
                Result(response, session.Id);
            }
            else if (path == "sessionmanager.delete")
            {
                Result(response, _sessions.Remove((uint)args[0]));
            }
            else if (path == "sessionmanager.binddevice")
            {
                Session session = Find(response, (uint)args[0]);
                Guid device = Guid.Parse((string)args[1]);
                JObject known = Devices.FirstOrDefault(d => (Guid)d["id"] == device);
                if (session == null)
                    return;
                if (known == null || !(bool)known["available"])
                {
                    Error(response, 404, 3, "Appareil inconnu ou indisponible");
                    return;
                }
                session.Device = device;
                Result(response, true);
            }
            else if (path == "sessionmanager.unbinddevice")
            {
                Guid device = Guid.Parse((string)args[0]);
                var bound = _sessions.Values.Where(s => s.Device == device).ToList();
                bound.ForEach(s => s.Device = Guid.Empty);
                Result(response, bound.Count > 0);
            }
            else if (path == "sessionmanager.getdata")
            {
                Session session = Find(response, (uint)args[0]);
                if (session != null)
                    Result(response, new JObject { ["id"] = session.Id, ["cabinet"] = session.Cabinet, ["patients"] = session.Patients, ["device"] = session.Device, ["contents"] = new JArray(session.Contents.Keys) });
            }
            else if (path.StartsWith("contentfile/"))
            {
                string[] parts = path.Split('/');
                Session session = Find(response, uint.Parse(parts[1]));
                if (session != null && CheckPatient(response, session, int.Parse(parts[2])))
                {
                    session.Files[parts[2] + "/" + Uri.UnescapeDataString(parts[3])] = body;
                    Result(response, true);
                }
            }
            else if (path == "contentmanager.addpdftosign")
            {
                Session session = Find(response, (uint)args[0]);
                if (session != null && CheckPatient(response, session, (int)args[1]))
                {
                    var content = (JObject)args[2];
                    session.Contents[(int)args[1] + "/" + (string)content["Id"]] = content;
                    Result(response, true);
                }
            }
            else if (path == "sessionmanager/getsignedpdf")
            {
                Session session = Find(response, (uint)args[0]);
                if (session == null)
                    return;
                string key = (int)args[1] + "/" + (string)args[2];
                byte[] file;
                JObject content;
                if (!session.Files.TryGetValue(key, out file) || !session.Contents.TryGetValue(key, out content))
                {
                    Error(response, 404, 4, "Document inconnu");
                    return;
                }
                byte[] signed = Sign(file, content, session.Device);
                response.ContentType = "application/pdf";
                response.OutputStream.Write(signed, 0, signed.Length);
            }
            else
            {
                Error(response, 404, 0, "Méthode inconnue: " + path);
            }
        }

        /// <summary>
        /// The tablet's signature: one line a zone appended after the PDF's end.
        /// </summary>
        private static byte[] Sign(byte[] file, JObject content, Guid device)
        {
            var text = new StringBuilder();
            foreach (JToken box in content["signatureBoxes"] ?? new JArray())
            {
                text.AppendFormat("\n%CyvelixTab signature \"{0}\" page {1} at ({2},{3}) size {4}x{5} device {{{6}}}",
                    box["title"], box["page"], box["left"], box["top"], box["width"], box["height"], device);
            }
            text.Append('\n');
            return file.Concat(Encoding.ASCII.GetBytes(text.ToString())).ToArray();
        }

        private Session Find(HttpListenerResponse response, uint id)
        {
            Session session;
            if (!_sessions.TryGetValue(id, out session))
                Error(response, 404, 2, "Session inconnue");
            return session;
        }

        private static bool CheckPatient(HttpListenerResponse response, Session session, int index)
        {
            if (index >= 0 && index < session.Patients.Count)
                return true;
            Error(response, 404, 5, "Patient inconnu");
            return false;
        }

        private static void Result(HttpListenerResponse response, object value)
        {
            Write(response, 200, new JObject { ["result"] = new JArray(JToken.FromObject(value)) });
        }

        private static void Error(HttpListenerResponse response, int status, int code, string text)
        {
            Write(response, status, new JObject { ["ErrorCode"] = code, ["ErrorText"] = text });
        }

        private static void Write(HttpListenerResponse response, int status, JObject json)
        {
            byte[] data = Encoding.UTF8.GetBytes(json.ToString(Formatting.None));
            response.StatusCode = status;
            response.ContentType = "application/json";
            response.OutputStream.Write(data, 0, data.Length);
        }
    }
}
