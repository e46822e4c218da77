// Stand-in for the pad link server and its tablets (a device: not rebuilt). It listens on
// 127.0.0.1, knows the tablets it is given, keeps sessions, patients, forms and files in memory and
// hands the forms back as the tablet would once filled. Its licence always refuses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CyvelixPadLinkServer
{
    public class PadLinkServer : IDisposable
    {
        private class Tablet
        {
            public Guid GUID;
            public string Name;
            public string Description;
            public uint BoundSession;
        }

        private class PadSession
        {
            public List<JObject> Patients = new List<JObject>();
            public Dictionary<int, JArray> Forms = new Dictionary<int, JArray>();
            public Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        }

        private readonly HttpListener listener = new HttpListener();
        private readonly string root;
        private readonly List<Tablet> tablets = new List<Tablet>();
        private readonly Dictionary<uint, PadSession> sessions = new Dictionary<uint, PadSession>();
        private uint lastSessionId;

        /// <summary>tablets: "guid;name;description" each.</summary>
        public PadLinkServer(int port, string root, IEnumerable<string> tablets)
        {
            this.root = "/" + root + "/";
            foreach (var t in tablets)
            {
                var f = t.Split(';');
                this.tablets.Add(new Tablet { GUID = new Guid(f[0]), Name = f[1], Description = f.Length > 2 ? f[2] : "" });
            }
            listener.Prefixes.Add("http://127.0.0.1:" + port + this.root);
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); } catch (Exception) { return; }
                    lock (sessions) { Serve(ctx); }
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        private void Serve(HttpListenerContext ctx)
        {
            var path = ctx.Request.Url.AbsolutePath.Substring(root.Length);
            var query = Uri.UnescapeDataString(ctx.Request.Url.Query.TrimStart('?'));
            byte[] body;
            using (var ms = new MemoryStream()) { ctx.Request.InputStream.CopyTo(ms); body = ms.ToArray(); }
            JArray args = path.StartsWith("contentfile/") ? null : JArray.Parse(query.Length > 0 ? query : body.Length > 0 ? Encoding.UTF8.GetString(body) : "[]");
            object result = null;
            byte[] file = null;
            PadSession s;

            switch (path)
            {
                case "devicemanager.getdevices":
                    Reply(ctx, JsonConvert.SerializeObject(tablets.Select(t => new { GUID = t.GUID.ToString(), name = t.Name, description = t.Description, available = t.BoundSession == 0 })));
                    return;
                case "licensemanager.licensedetails":
                    Reply(ctx, JsonConvert.SerializeObject(new { Install_id = Environment.MachineName, License = (object)null, Status = "refused" }));
                    return;
                case "sessionmanager.create":
                    sessions[++lastSessionId] = s = new PadSession();
                    s.Patients.AddRange(((JArray)args[1]).Cast<JObject>());
                    result = lastSessionId;
                    break;
                case "sessionmanager.delete":
                    result = sessions.Remove(args[0].Value<uint>());
                    tablets.Where(t => t.BoundSession == args[0].Value<uint>()).ToList().ForEach(t => t.BoundSession = 0);
                    break;
                case "sessionmanager.binddevice":
                    var free = tablets.SingleOrDefault(t => t.GUID == new Guid(args[1].Value<string>()) && t.BoundSession == 0);
                    if (free != null && sessions.ContainsKey(args[0].Value<uint>())) { free.BoundSession = args[0].Value<uint>(); }
                    result = free != null && free.BoundSession == args[0].Value<uint>();
                    break;
                case "sessionmanager.unbinddevice":
                    var bound = tablets.SingleOrDefault(t => t.GUID == new Guid(args[0].Value<string>()));
                    if (bound != null) { bound.BoundSession = 0; }
                    result = bound != null;
                    break;
                case "sessionmanager.getdata":
                    if (!sessions.TryGetValue(args[0].Value<uint>(), out s)) { Fail(ctx); return; }
                    var patients = s.Patients.Select((p, i) => new
                    {
                        className = "PatientDataExchange",
                        PatientData = new { Id = (string)p["Id"], FirstName = (string)p["FirstName"], LastName = (string)p["LastName"], dob = (string)p["dob"] },
                        Forms = s.Forms.ContainsKey(i) ? s.Forms[i] : new JArray()
                    }).ToList();
                    Reply(ctx, JsonConvert.SerializeObject(new { result = new[] { patients }, id = args[0].Value<uint>() }));
                    return;
                case "sessionmanager/getsignedpdf":
                    if (!sessions.TryGetValue(args[0].Value<uint>(), out s)) { Fail(ctx); return; }
                    s.Files.TryGetValue(args[1] + "/" + args[2], out file);
                    ctx.Response.OutputStream.Write(file ?? new byte[0], 0, file?.Length ?? 0);
                    ctx.Response.Close();
                    return;
                case "contentmanager.addform":
                    if (!sessions.TryGetValue(args[0].Value<uint>(), out s)) { Fail(ctx); return; }
                    if (!s.Forms.ContainsKey(args[1].Value<int>())) { s.Forms[args[1].Value<int>()] = new JArray(); }
                    s.Forms[args[1].Value<int>()].Add(new JObject { ["className"] = "Form", ["Name"] = args[2]["Id"], ["Data"] = args[3] });
                    result = true;
                    break;
                case "contentmanager.addpdftosign":
                    result = sessions.ContainsKey(args[0].Value<uint>());
                    break;
                default:
                    // contentfile/{session}/{patient}/{contentId}: the tablet hands the file back signed as it was sent.
                    var seg = path.Split('/');
                    if (seg.Length != 4 || seg[0] != "contentfile" || !sessions.TryGetValue(uint.Parse(seg[1]), out s)) { Fail(ctx); return; }
                    s.Files[seg[2] + "/" + seg[3]] = body;
                    result = true;
                    break;
            }
            Reply(ctx, JsonConvert.SerializeObject(new { result = new[] { result } }));
        }

        private static void Reply(HttpListenerContext ctx, string json)
        {
            var bytes = Encoding.UTF8.GetBytes(json);
            ctx.Response.ContentType = "application/json";
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        private static void Fail(HttpListenerContext ctx)
        {
            ctx.Response.StatusCode = 404;
            ctx.Response.Close();
        }
    }
}
