// Stand-in for the pad maker's link client library (not available): one session on the pad link
// server. Patients are addressed by their index in the list given at creation.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CyvelixPadLinkClient
{
    public class Session
    {
        private const string SESSION_METHOD = "sessionmanager";
        private const string CONTENT_METHOD = "contentmanager";

        /// <summary>Creates the session on the server; throws when the server cannot be reached or refuses it.</summary>
        public Session(DentalServiceProviderDetails provider, List<PatientDetails> patients)
        {
            var reply = Call(SESSION_METHOD + ".create", provider, patients);
            SessionId = reply.Value<uint>();
            if (SessionId == 0)
            {
                throw new InvalidOperationException("Session refusée par le serveur.");
            }
        }

        public uint SessionId { get; private set; }

        public bool BindToDevice(Guid deviceGuid)
        {
            return Call(SESSION_METHOD + ".binddevice", SessionId, "{" + deviceGuid + "}").Value<bool>();
        }

        public bool UnBindFromDevice(Guid deviceGuid)
        {
            return Call(SESSION_METHOD + ".unbinddevice", "{" + deviceGuid + "}").Value<bool>();
        }

        /// <summary>The patients of the session with the forms filled on the pad, as the server's JSON.</summary>
        public string GetData()
        {
            return RestClient.Get(SESSION_METHOD + ".getdata?[" + SessionId + "]");
        }

        public void AddContentForm(int patientIndex, CPForm form, Dictionary<string, string> data)
        {
            Call(CONTENT_METHOD + ".addform", SessionId, patientIndex, form, data);
        }

        public void AddContentFile(int patientIndex, string contentId, string fileName)
        {
            RestClient.Post("contentfile/" + SessionId + "/" + patientIndex + "/" + contentId, System.IO.File.ReadAllBytes(fileName));
        }

        public void AddContentPDFToSign(int patientIndex, CPFilePdf content)
        {
            Call(CONTENT_METHOD + ".addpdftosign", SessionId, patientIndex, content);
        }

        /// <summary>The signed PDF of a form or file of a patient; empty when the pad has none.</summary>
        public byte[] GetSignedPDF(int patientIndex, string formId)
        {
            return RestClient.GetBytes(SESSION_METHOD + "/getsignedpdf?[" + SessionId + "," + patientIndex + "," + JsonConvert.ToString(formId) + "]");
        }

        public bool Delete()
        {
            return Call(SESSION_METHOD + ".delete", SessionId).Value<bool>();
        }

        /// <summary>Posts the arguments as a JSON array and returns the first item of the reply's "result".</summary>
        private static JToken Call(string method, params object[] args)
        {
            string body = JsonConvert.SerializeObject(args, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
            var reply = JObject.Parse(RestClient.Post(method, body));
            return reply["result"][0];
        }
    }
}
