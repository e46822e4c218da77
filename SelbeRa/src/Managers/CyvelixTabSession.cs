using JCFrameworkUILib.Web;
using SelbeRa.Logging;
using SelbeRa.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace SelbeRa.Managers
{
    /// <summary>
    /// Client-side handle for one session on the tablet server. SessionId 0 means "no session" and
    /// makes most calls return false or empty without any request. Most requests block on the task,
    /// so calling these methods on the UI thread freezes it until the server answers.
    /// </summary>
    public class CyvelixTabSession
    {
        private static readonly ILog Logger = LogProvider.GetCurrentClassLogger();
        /// <summary>
        /// Set only by CreateSession and cleared by DeleteSession. A patient's position in this
        /// list is the patient index sent to the server by SendPdfFile and GetSignedPDF.
        /// </summary>
        private List<PatientBase> _listePatients;
        private static readonly string SESSION_METHOD = "sessionmanager";
        private static readonly string CONTENT_METHOD = "contentmanager";

        /// <summary>
        /// Identifiant unique de la session
        /// </summary>
        public uint SessionId { get; set; }

        /// <summary>
        /// Nom de la session
        /// </summary>
        public string SessionName { get; set; }

        /// <summary>
        /// Identifiant unique du devices lié à la session
        /// </summary>
        public Guid DeviceBind { get; set; }


        /// <summary>
        /// Fichier pdf signée
        /// </summary>
        public string TempoFilePdfSigned { get; set; }

        /// <summary>
        /// Constructeur par défaut
        /// </summary>
        public CyvelixTabSession()
        {
            // Guid.Empty and 0 are the "unset" markers that BindToDevice, UnbindToDevice and the
            // session checks test against.
            SessionId = 0;
            SessionName = String.Empty;
            DeviceBind = Guid.Empty;
        }

        /// <summary>
        /// Constructeur avec paramétres
        /// </summary>
        /// <param name="id">Identifiant de la session</param>
        /// <param name="name">Nom de la session</param>
        public CyvelixTabSession(uint id, string name)
        {
            // Only the id and name are set here; the patient list stays null until CreateSession
            // runs.
            SessionId = id;
            SessionName = name;
        }

        /// <summary>
        /// Création d'une nouvelle session
        /// </summary>
        /// <param name="cabPrat">Cabinet de praticien</param>
        /// <param name="patients">Liste des patients</param>
        /// <returns>Retourne le résultat de la requête, true sinon false</returns>
        public bool CreateSession(CabinetPraticien cabPrat, List<PatientBase> patients)
        {
            // An empty list is rejected because the session name is taken from the first patient.
            if (cabPrat == null || patients == null || patients.Count == 0)
                return false;


            // Seralize before sending request
            string data = JsonConvert.SerializeObject(
                            new List<object>
                            {
                                cabPrat,
                                patients
                            }, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

            // Query the web server
            string result = CyvelixRestClient.POST(ServerConfiguration.BaseURI + SESSION_METHOD + ".create", data).Result;

            // Check that the result is valid
            if (string.IsNullOrEmpty(result))
                return false;

            // Body is a two-element JSON array [cabinet, patients] with null members omitted. An
            // empty reply returns false. A reply whose result[0] is missing or not a uint ends in
            // InvalidOperationException. A failing POST is not caught here: it surfaces from
            // .Result wrapped in an AggregateException.
            try
            {
                // Deserialize the answer
                JSONGenericResponse response = JsonConvert.DeserializeObject<JSONGenericResponse>(result);

                // Get the id of the created session
                this.SessionId = uint.Parse(response.result[0].ToString());
                // The session is named after the first patient's last name, e.g. two patients
                // "Martin" and "Durand" give "Martin".
                this.SessionName = patients[0].LastName;
                this._listePatients = patients;

                Logger.Info(String.Format("Creation de la session {0} - {1} avec success.", SessionId, SessionName));

                // return
                return true;
            }
            catch (Exception ex)
            {
                Logger.ErrorException("Erreur sur la création d'une session CyvelixTab", ex);
                throw new InvalidOperationException("Invalid JSON response", ex);
            }
        }

        /// <summary>
        /// Suppressoin de la session
        /// </summary>
        /// <returns>Retourne le résultat de la requête, true sinon false</returns>
        public bool DeleteSession()
        {
            // Check that the session is valid
            if (this.SessionId == 0)
                return false;

            // Construct the json data for deleting a session
            string data = JsonConvert.SerializeObject(
                            new uint[] { this.SessionId });

            // Query the web server
            string result = CyvelixRestClient.POST(ServerConfiguration.BaseURI + SESSION_METHOD + ".delete", data).Result;

            // Check that the result is valid
            if (string.IsNullOrEmpty(result))
                return false;

            // Local state is cleared before result[0] is read. A false reply, or a result[0] that
            // bool.Parse rejects, still leaves this instance with SessionId 0 and no patient list.
            // DeviceBind is not touched here.
            try
            {
                // Deserialize the answer
                JSONGenericResponse response = JsonConvert.DeserializeObject<JSONGenericResponse>(result);
                Logger.Info(String.Format("Suppression de la session {0} - {1} avec success.", SessionId, SessionName));

                this.SessionId = 0;
                this.SessionName = String.Empty;
                this._listePatients = null;

                // return result status
                return bool.Parse(response.result[0].ToString());
            }
            catch (Exception ex)
            {
                Logger.ErrorException("Erreur sur la suppresion d'une session CyvelixTab", ex);
                throw new InvalidOperationException("Invalid JSON response", ex);
            }


        }

        /// <summary>
        /// Associe le device à la session
        /// </summary>
        /// <param name="guidDevice">Identifiant du device</param>
        /// <returns>Retourne le résultat de la requête, true sinon false</returns>
        public bool BindToDevice(Guid guidDevice)
        {
            // Rejected before any request, so an unset device never reaches the server.
            if (guidDevice == Guid.Empty)
                return false;

            // Query the web server
            string result = String.Empty;
            try
            {
                // Body is [sessionId, "{guid}"]. Guid.ToString() has no braces, so they are added
                // here to send the braced form.
                string data = JsonConvert.SerializeObject(
                            new List<object>
                            {
                                this.SessionId,
                                "{" + guidDevice.ToString() + "}"
                            }, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                result = CyvelixRestClient.POST(ServerConfiguration.BaseURI + SESSION_METHOD + ".binddevice", data).GetAwaiter().GetResult();
            }
            catch (CyvelixRestException jre)
            {
                // REST errors are logged with the server's code and text when the body parses as
                // ErrorCyvelixTab, and are reported as false instead of thrown.
                ErrorCyvelixTab err = JsonConvert.DeserializeObject<ErrorCyvelixTab>((jre.ErrorResponse));
                if (err != null)
                    Logger.Error(string.Format("Erreur sur BindToDevice, code erreur: {0} : {1}", err.ErrorCode, err.ErrorText));
                else
                    Logger.Error(string.Format("Erreur sur BindToDevice, erreur: {0}", err));

                return false;
            }

            // Check that the result is valid
            if (string.IsNullOrEmpty(result))
                return false;

            // DeviceBind is recorded before result[0] is read, so it is set even when the server
            // answers false.
            try
            {
                // Deserialize the answer
                JSONGenericResponse response = JsonConvert.DeserializeObject<JSONGenericResponse>(result);

                Logger.Info(String.Format("Success Bindind de la session {0} - {1} avec le device {2}.", SessionId, SessionName, guidDevice.ToString()));

                // Associe le id du device à la session
                this.DeviceBind = guidDevice;

                // return result status
                return bool.Parse(response.result[0].ToString());
            }
            catch (Exception ex)
            {
                Logger.ErrorException(String.Format("Erreur sur le bind du device {0} avec la sesison {1} - {2}.", guidDevice.ToString(), SessionId, SessionName), ex);
                throw new InvalidOperationException("Invalid JSON response", ex);
            }
        }

        /// <summary>
        /// Supprime l'association du devices associé à la session
        /// </summary>
        /// <returns>Retourne le résultat de la requête, true sinon false</returns>
        public bool UnbindToDevice(Guid guidDevice)
        {
            if (guidDevice == Guid.Empty)
                return false;

            // Query the web server
            string result = String.Empty;
            try
            {
                // Unlike binding, the body carries only the device id ["{guid}"], not the session
                // id.
                string data = JsonConvert.SerializeObject(
                            new List<object>
                            {
                                "{" + guidDevice.ToString() + "}"
                            }, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                result = CyvelixRestClient.POST(ServerConfiguration.BaseURI + SESSION_METHOD + ".unbinddevice", data).GetAwaiter().GetResult();
            }
            catch (CyvelixRestException jre)
            {
                ErrorCyvelixTab err = JsonConvert.DeserializeObject<ErrorCyvelixTab>((jre.ErrorResponse));
                if (err != null)
                    Logger.Error(string.Format("Erreur sur UnbindToDevice, code erreur: {0} : {1}", err.ErrorCode, err.ErrorText));
                else
                    Logger.Error(string.Format("Erreur sur UnbindToDevice, erreur: {0}", err));

                return false;
            }

            // Check that the result is valid
            if (string.IsNullOrEmpty(result))
                return false;

            // DeviceBind is reset to Guid.Empty whatever guid was passed and before result[0] is
            // read, so a false reply still clears it.
            try
            {
                // Deserialize the answer
                JSONGenericResponse response = JsonConvert.DeserializeObject<JSONGenericResponse>(result);

                Logger.Info(String.Format("Success Unbindind de la session {0} - {1} avec le device {2}.", SessionId, SessionName, guidDevice.ToString()));

                // Dissocie le device de la session
                this.DeviceBind = Guid.Empty;

                // return result status
                return bool.Parse(response.result[0].ToString());
            }
            catch (Exception ex)
            {
                Logger.ErrorException(String.Format("Erreur sur le unbind du device {0} avec la sesison {1} - {2}.", guidDevice.ToString(), SessionId, SessionName), ex);
                throw new InvalidOperationException("Invalid JSON response", ex);
            }
        }

        /// <summary>
        /// Uploads the PDF bytes, then the content descriptor with its signature boxes, for the
        /// patient whose ID string equals IdPatient in decimal text: 17 matches "17" but not "017".
        /// The two results are combined with a non-short-circuit &amp;, so the descriptor is sent
        /// even when the file upload failed.
        /// </summary>
        public bool SendPdfFile(int IdPatient, string ContentId, string FileName, SignatureBox signPatient, SignatureBox signPraticien)
        {
            if (SessionId == 0)
                return false;

            // Get the index depending on the patient id
            int index = this._listePatients.FindIndex(p => (p.ID.Equals(IdPatient.ToString())));

            if (index == -1)
                return false;


            /*********  Seand File ***********/
            CyvelixTabFilePdf contentToSign = null;

            //Utilise pour envoyer du content(pdf et les signatures boxes)
            contentToSign = new CyvelixTabFilePdf();
            // ContentId is used as display name, as id, and as the last segment of the file-upload
            // URL.
            contentToSign.displayName = ContentId;
            contentToSign.Id = ContentId;

            // Seand the Patient and praticien signature box if available
            contentToSign.signatureBoxes = new List<SignatureBox>();
            // Either box may be null; when both are, an empty list is still sent.
            if (signPatient != null)
                contentToSign.signatureBoxes.Add(signPatient);
            if (signPraticien != null)
                contentToSign.signatureBoxes.Add(signPraticien);

            // return there status of the file sended and and the signature box created
            return (this.AddContentFile(index, ContentId, FileName) & this.AddContentPDFToSign(index, contentToSign));
        }

        /// <summary>
        /// Downloads the signed form into a new temp file and exposes its path through
        /// TempoFilePdfSigned only on success.
        /// </summary>
        public async Task<bool> GetSignedPDF(int IdPatient, string FormId)
        {
            // Cleared first so a failed or rejected call never leaves the path of an earlier
            // download.
            TempoFilePdfSigned = string.Empty;

            // Check that the session is valid
            if (SessionId == 0)
                return false;

            // Get the index depending on the patient id
            int patientid = _listePatients.FindIndex(p => (p.ID.Equals(IdPatient.ToString())));

            // patientid holds the list index, not the patient's ID.
            if (patientid == -1)
                return false;

            // generate temp file
            string filename = Path.GetTempPath() + Guid.NewGuid().ToString() + ".tmp";

            // Uses "/getsignedpdf" with a JSON array as query: SessionId 42, index 0, FormId "F1"
            // give ".../sessionmanager/getsignedpdf?[42,0,"F1"]". FormId is inserted as is,
            // without JSON escaping.
            string url = ServerConfiguration.BaseURI + SESSION_METHOD + "/getsignedpdf?["+SessionId.ToString()+","+patientid.ToString()+ ",\"" +FormId+ "\"]";

            bool result = false;
            try
            {
                result = await CyvelixRestClient.GETFile(url, filename, 60);
            }
            catch (CyvelixRestException jre)
            {
                ErrorCyvelixTab err = JsonConvert.DeserializeObject<ErrorCyvelixTab>((jre.ErrorResponse));
                if (err != null)
                    Logger.Error(string.Format("Erreur sur GetSignedPDF, code erreur: {0} : {1}", err.ErrorCode, err.ErrorText));
                else
                    Logger.Error(string.Format("Erreur sur GetSignedPDF, erreur: {0}", err));

                return false;
            }

            // Mise a disposition du fichier
            if (result)
                TempoFilePdfSigned = filename;

            return result;
        }

        /// <summary>
        /// Returns the raw server reply, or an empty string when there is no session or the REST
        /// call reports an error.
        /// </summary>
        public string GetData()
        {
            // Check that the session is valid
            if (SessionId == 0)
                return String.Empty;

            string result = String.Empty;
            string url = ServerConfiguration.BaseURI + SESSION_METHOD + ".getdata?["+SessionId.ToString()+"]";
            try
            {
                result = CyvelixRestClient.GET(url, null).GetAwaiter().GetResult();
            }
            catch (CyvelixRestException jre)
            {
                Logger.ErrorException("Error on GetData: ", jre);
                return String.Empty;
            }

            return result;
        }


        /// <summary>
        /// The whole file is read into memory. File.ReadAllBytes is outside the try, so a missing
        /// or locked file throws to the caller. SessionId 42, index 0, ContentId "F1" give the URL
        /// ".../contentfile/42/0/F1".
        /// </summary>
        private bool AddContentFile(int PatientIndex, string ContentId, string FileName)
        {
            byte[] fileData = File.ReadAllBytes(FileName);

            // Query the web server
            string url = ServerConfiguration.BaseURI + "contentfile/" + SessionId.ToString() + "/" + PatientIndex.ToString() + "/" + ContentId;
            string result = String.Empty;
            try
            {
                result = CyvelixRestClient.POST(url, fileData).GetAwaiter().GetResult();
            }
            catch (CyvelixRestException jre)
            {
                ErrorCyvelixTab err = JsonConvert.DeserializeObject<ErrorCyvelixTab>((jre.ErrorResponse));
                if (err != null)
                    Logger.Error(string.Format("Erreur sur AddContentFile, code erreur: {0} : {1}", err.ErrorCode, err.ErrorText));
                else
                    Logger.Error(string.Format("Erreur sur AddContentFile, erreur: {0}", err));

                return false;
            }


            // Check that the result is valid
            if (string.IsNullOrEmpty(result))
                return false;

            // The reply is only checked to be valid JSON; any parsable answer counts as success.
            try
            {
                // Deserialize the answer
                JSONGenericResponse response = JsonConvert.DeserializeObject<JSONGenericResponse>(result);
                Logger.Info(String.Format("Success AddContentFile de la session {0} - {1} pour le fichier {2}.", SessionId, SessionName, FileName));

                // return result status
                return true;
            }
            catch (Exception ex)
            {
                Logger.ErrorException(String.Format("Erreur sur le AddContentFile pour le fichier {0} avec la sesison {1} - {2}.", FileName, SessionId, SessionName), ex);
                throw new InvalidOperationException("Invalid JSON response", ex);
            }
        }


        /// <summary>
        /// Add conten in which a signature box can be added
        /// </summary>
        /// <param name="patientIdx">index of the patient in the list of patient</param>
        /// <param name="contentToAdd">Content to add</param>
        /// <returns></returns>
        private bool AddContentPDFToSign(int patientIdx, CyvelixTabFilePdf contentToAdd)
        {
            // Query the web server
            string result = String.Empty;
            // Body is [SessionId, patientIdx, content], with null members omitted, including null
            // signature-box fields.
            try
            {
                string data = JsonConvert.SerializeObject(
                            new List<object>
                            {
                                SessionId,
                                patientIdx,
                                contentToAdd
                            }, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

                result = CyvelixRestClient.POST(ServerConfiguration.BaseURI + CONTENT_METHOD + ".addpdftosign", data).GetAwaiter().GetResult();
            }
            catch (CyvelixRestException jre)
            {
                ErrorCyvelixTab err = JsonConvert.DeserializeObject<ErrorCyvelixTab>((jre.ErrorResponse));
                if (err != null)
                    Logger.Error(string.Format("Erreur sur AddContentPDFToSign, code erreur: {0} : {1}", err.ErrorCode, err.ErrorText));
                else
                    Logger.Error(string.Format("Erreur sur AddContentPDFToSign, erreur: {0}", err));

                return false;
            }

            // Check that the result is valid
            if (string.IsNullOrEmpty(result))
                return false;

            try
            {
                // Deserialize the answer
                JSONGenericResponse response = JsonConvert.DeserializeObject<JSONGenericResponse>(result);
                Logger.Info(String.Format("Success AddContentFile de la session {0} - {1} pour le fichier {2}.", SessionId, SessionName, contentToAdd.displayName));

                // return result status
                return true;
            }
            catch (Exception ex)
            {
                Logger.ErrorException(String.Format("Erreur sur le AddContentFile pour le fichier {0} avec la sesison {1} - {2}.", contentToAdd.displayName, SessionId, SessionName), ex);
                throw new InvalidOperationException("Invalid JSON response", ex);
            }
        }

    }
}
