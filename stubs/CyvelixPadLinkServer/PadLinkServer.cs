// Stand-in for the pad link server and its tablets (a device: not rebuilt). It listens on
// 127.0.0.1, knows the tablets it is given, keeps sessions, patients, forms and files in memory and
// hands the forms back as the tablet would once filled. The patient signs on the tablet the
// documents given to sign and the consent and questionnaire forms: a signed PDF is the document
// (a form: a page of its title and fields) with one line a signature box appended after its end.
// Its licence always refuses.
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
            public Dictionary<string, JArray> ToSign = new Dictionary<string, JArray>();
        }

        /// <summary>The forms the patient signs on the tablet, and where.</summary>
        private static readonly string[] SignedForms = { "Consentement", "QuestionnaireMed", "QuestionnaireMed2", "QuestionnaireMed2H" };
        private static readonly JArray FormSignatureBox = JArray.Parse("[{page:1,top:720,left:40,width:200,height:60,title:'Signature du patient'}]");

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
                        Forms = s.Forms.ContainsKey(i) ? new JArray(s.Forms[i].Select(f => new JObject((JObject)f) { ["SignedPDF"] = Signed(args[0].Value<uint>(), s, i + "/" + f["Name"]) is byte[] pdf ? Convert.ToBase64String(pdf) : null })) : new JArray()
                    }).ToList();
                    Reply(ctx, JsonConvert.SerializeObject(new { result = new[] { patients }, id = args[0].Value<uint>() }));
                    return;
                case "sessionmanager/getsignedpdf":
                    if (!sessions.TryGetValue(args[0].Value<uint>(), out s)) { Fail(ctx); return; }
                    file = Signed(args[0].Value<uint>(), s, args[1] + "/" + args[2]);
                    ctx.Response.OutputStream.Write(file ?? new byte[0], 0, file?.Length ?? 0);
                    ctx.Response.Close();
                    return;
                case "contentmanager.addform":
                    if (!sessions.TryGetValue(args[0].Value<uint>(), out s)) { Fail(ctx); return; }
                    if (!s.Forms.ContainsKey(args[1].Value<int>())) { s.Forms[args[1].Value<int>()] = new JArray(); }
                    s.Forms[args[1].Value<int>()].Add(new JObject { ["className"] = "Form", ["Name"] = args[2]["Id"], ["Data"] = args[3] });
                    if (SignedForms.Contains((string)args[2]["Id"]))
                    {
                        var lines = new[] { (string)args[2]["displayName"], (string)s.Patients[args[1].Value<int>()]["LastName"] + " " + s.Patients[args[1].Value<int>()]["FirstName"] }
                            .Concat(((JObject)args[3]).Properties().Select(p => p.Name + " : " + p.Value));
                        s.Files[args[1] + "/" + args[2]["Id"]] = Pdf(lines);
                        s.ToSign[args[1] + "/" + args[2]["Id"]] = (JArray)args[2]["signParams"] ?? FormSignatureBox;
                    }
                    result = true;
                    break;
                case "contentmanager.addpdftosign":
                    if (sessions.TryGetValue(args[0].Value<uint>(), out s)) { s.ToSign[args[1] + "/" + args[2]["Id"]] = (JArray)args[2]["signatureBoxes"] ?? new JArray(); }
                    result = s != null;
                    break;
                default:
                    // contentfile/{session}/{patient}/{contentId}: the file, signed once given to sign.
                    var seg = path.Split('/');
                    if (seg.Length != 4 || seg[0] != "contentfile" || !sessions.TryGetValue(uint.Parse(seg[1]), out s)) { Fail(ctx); return; }
                    s.Files[seg[2] + "/" + Uri.UnescapeDataString(seg[3])] = body;
                    result = true;
                    break;
            }
            Reply(ctx, JsonConvert.SerializeObject(new { result = new[] { result } }));
        }

        /// <summary>The document of a patient ("patient/contentId") as signed on the tablet; null when not given to sign.</summary>
        private byte[] Signed(uint sessionId, PadSession s, string key)
        {
            if (!s.Files.TryGetValue(key, out var file) || !s.ToSign.TryGetValue(key, out var boxes)) { return null; }
            var patient = s.Patients[int.Parse(key.Split('/')[0])];
            var pad = tablets.FirstOrDefault(t => t.BoundSession == sessionId);
            var text = new StringBuilder();
            foreach (var box in boxes)
            {
                text.AppendFormat("\n%CyvelixPad signature \"{0}\" page {1} at ({2},{3}) size {4}x{5} by {6} {7} on {{{8}}}",
                    box["title"], box["page"], box["left"], box["top"], box["width"], box["height"], patient["LastName"], patient["FirstName"], pad?.GUID ?? Guid.Empty);
            }
            text.Append('\n');
            return file.Concat(Encoding.UTF8.GetBytes(text.ToString())).ToArray();
        }

        /// <summary>A one-page PDF of the lines given.</summary>
        private static byte[] Pdf(IEnumerable<string> lines)
        {
            var encoding = Encoding.GetEncoding(1252);
            var text = new StringBuilder("BT /F1 9 Tf 40 800 Td 11 TL\n");
            foreach (var line in lines)
            {
                text.Append('(').Append((line ?? "").Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") Tj T*\n");
            }
            text.Append("ET");
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
                "<< /Length " + encoding.GetByteCount(text.ToString()) + " >>\nstream\n" + text + "\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (var i = 0; i < objects.Length; i++)
            {
                offsets.Add(encoding.GetByteCount(pdf.ToString()));
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            var xref = encoding.GetByteCount(pdf.ToString());
            pdf.Append("xref\n0 ").Append(objects.Length + 1).Append("\n0000000000 65535 f \n");
            offsets.ForEach(o => pdf.Append(o.ToString("D10")).Append(" 00000 n \n"));
            pdf.Append("trailer\n<< /Size ").Append(objects.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return encoding.GetBytes(pdf.ToString());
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
