/*
 * Calls the Dynamik web API through HttpWebRequest, taking each address from the injected
 * IUrlService. It fetches the item list for a poste into the static ManagerActu.ListContenu,
 * creates and updates PosteInfo records, and posts read marks. It also reads the installed
 * CyvelixExtensions version from the local machine, and a static HttpClient serves licence
 * lookups. Most failures are logged and turned into return values (false, null or the input
 * poste). UpdatePosteInfo rethrows some exceptions, and GetLicenceAsync has no catch at all.
 */
using CalbeVo.Application;
using CalbeVo.Diagnostic;
using CalbeVo.Net;
using PeltaTro.DynamikActu;
using PeltaTro.Sauron;
using PeltaTro.Link;
using Cyvelix.WebApi.Client;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading.Tasks;
using System.Diagnostics;

namespace Manager_Dynamik
{
    public class Requeteur : IRequeteur
    {
        private readonly ILogManager _logger;
        private readonly IProxyConfiguration _configuration;
        private readonly IUrlService _urlManager;
        private readonly IRestClient _restClient;

        public Requeteur(ILogManager logManager, IProxyConfiguration configuration, IRestClient restClient,IUrlService urlManager)
        {
            _logger = logManager;
            _configuration = configuration;
            _restClient = restClient;
            _urlManager = urlManager;
        }

        /// <summary>
        /// Returns true once the request and parse succeed, even if the body deserializes to null;
        /// in that case ListContenu keeps its previous value. Any exception gives false, including
        /// an error HTTP status, which HttpWebRequest raises as a WebException.
        /// </summary>
        public async Task<bool> RecupererListItem(int IdPoste)
        {
            try
            {
                // GetUrlDynamik ends with "?IdPoste=", so the id is appended as the query value:
                // id 7 gives .../api/DynamikActusApi?IdPoste=7.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(this._urlManager.GetUrlDynamik()?.ToString() + IdPoste.ToString());
                request.ContentType = "application/json";
                request.Method = "GET";

                WebResponse response = await request.GetResponseAsync();
                Stream dataStream = response.GetResponseStream();

                StreamReader reader = new StreamReader(dataStream);
                _logger.Info("Status Web :" + ((HttpWebResponse)response).StatusDescription);

                List<DynamikActu> resultat = JsonConvert.DeserializeObject<List<DynamikActu>>(reader.ReadToEnd());

                if (resultat != null)
                {
                    // Only items flagged IsActif are kept, and they replace the whole shared
                    // static list; the count logged next is of all items received, before this
                    // filter.
                    ManagerActu.ListContenu = resultat.FindAll(i => i.IsActif == true);
                    _logger.Info($" {resultat?.Count} Dynamik ont étés récupérées");
                }

                reader.Close();
                dataStream.Close();
                response.Close();

                return true;
            }
            catch (Exception ex)
            {
                _logger.Error("Problème lors de la récupération de la liste des items:", ex);
                return false;
            }
        }
        
        /// <summary>
        /// On any failure (serialization, network or an error status) the unchanged input poste is
        /// returned, so a caller cannot spot a failure by checking for null.
        /// </summary>
        public async Task<PosteInfo> CreatePosteInfoAsync(PosteInfo poste)
        {
            string json = "";

            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // The request body is written by DataContractJsonSerializer while the reply is
                    // read with Newtonsoft, so both must map PosteInfo to the same JSON member
                    // names.
                    var serializer = new DataContractJsonSerializer(typeof(PosteInfo));
                    serializer.WriteObject(ms, poste);
                    // Rewinds the stream so that the reader starts at the serialized JSON rather
                    // than at its end.
                    ms.Position = 0;

                    using (StreamReader sr = new StreamReader(ms))
                    {
                        json = sr.ReadToEnd();
                    }
                }

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(this._urlManager.GetUrlPosteInfo());
                request.ContentType = "application/json";
                request.Method = "POST";
                Byte[] byteArray = Encoding.UTF8.GetBytes(json);
                // ContentLength is the UTF-8 byte count, not the character count: one "é" in a
                // field adds two bytes.
                request.ContentLength = byteArray.Length;

                using (Stream dataStream = await request.GetRequestStreamAsync())
                {
                    dataStream.Write(byteArray, 0, byteArray.Length);
                    dataStream.Close();
                }
                using (WebResponse response = await request.GetResponseAsync())
                {
                    _logger.Info("Status Web :" + ((HttpWebResponse)response).StatusDescription);
                    using (Stream dataStream = response.GetResponseStream())
                    {
                        using (StreamReader reader = new StreamReader(dataStream))
                        {
                            return JsonConvert.DeserializeObject<PosteInfo>(await reader.ReadToEndAsync());

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Problème lors de la récupération de la liste des items:", ex);
                return poste;
            }

        }

        public async Task<bool> AddReadDynamik(int IdPoste, int IdDynamik)

        {
            // The body is built by hand with single-quoted values: IdDynamik 5 and IdPoste 12 give
            // {idDynamikActu:'5',idPosteInfo:'12',IsRead:true}.
            string json = "{idDynamikActu:'" + IdDynamik.ToString() + "',idPosteInfo:'" + IdPoste.ToString() + "',IsRead:true}";

            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(this._urlManager.GetUrlDynamikActuPost());
                request.ContentType = "application/json";
                request.Method = "POST";

                Byte[] byteArray = Encoding.UTF8.GetBytes(json);
                request.ContentLength = byteArray.Length;

                Stream dataStream = request.GetRequestStream();
                dataStream.Write(byteArray, 0, byteArray.Length);
                dataStream.Close();

                WebResponse response = await request.GetResponseAsync();

                this._logger?.Info("Status Web :" + ((HttpWebResponse)response).StatusDescription);
                dataStream = response.GetResponseStream();

                StreamReader reader = new StreamReader(dataStream);
                // The reply body is read but its content is not used; success means only that no
                // exception was raised.
                string responseFromServer = reader.ReadToEnd();

                reader.Close();
                dataStream.Close();
                response.Close();

                return true;
            }
            catch (Exception ex)
            {
                this._logger?.Error("Dynamik", "Problème lors de l'envoi de la requete au serveur ", ex);
                return false;
            }
        }

        /// <summary>
        /// Returns the installed CyvelixExtensions version as text, or "None" when GetExtensions
        /// could not build a state.
        /// </summary>
        public string GetVersionExtensions()
        {
            ProcessState webApi;

            GetExtensions(out webApi);

            if (webApi != null)
            {
                Version webAPI = webApi.Version;
                return webAPI.ToString();
            }
            else
            {
                 return "None";
            }
        }

        /// <summary>
        /// Any exception in the install lookup, the GUID parse, the MSI query or the version parse
        /// leaves webApi null. IsRunning is checked by process name only when the OblaDorServer
        /// feature is installed locally.
        /// </summary>
        private void GetExtensions(out ProcessState webApi)
        {
            try
            {
                CalbeVo.Application.Installed appInfo = InstalledUtils.IsAppInstalled(Environment.MachineName, "CyvelixExtensions");
                bool isInstalled = false;
                MsiManager msiManager = new MsiManager(Guid.Parse(appInfo.Guid));
                isInstalled = msiManager.GetFeatureState("OblaDorServer") == INSTALLSTATE.INSTALLSTATE_LOCAL;
                // The "-b" marker is stripped before Version.Parse, so a display version "1.2.3-b"
                // parses as 1.2.3.
                webApi = new ProcessState()
                {
                    IsInstalled = isInstalled,
                    IsRunning = isInstalled ? Process.GetProcessesByName("webapioblador").Any() : false,
                    Version = Version.Parse(appInfo.DisplayVersion.Replace("-b", ""))
                };
            }
            catch
            {
                webApi = null;
            }
        }

        /// <summary>
        /// One HttpClient shared by every Requeteur instance and call; GetLicenceAsync is its only
        /// user here.
        /// </summary>
        static HttpClient client = new HttpClient();

        /// <summary>
        /// Returns null on a non-success status, while network errors are not caught and reach the
        /// caller. A successful body must be a JSON string literal, because it is deserialized to a
        /// string: the body "ABC", quotes included, gives ABC.
        /// </summary>
        public static async Task<string> GetLicenceAsync(string path)
        {
            string Licence = null;
            HttpResponseMessage response = await client.GetAsync(path);
            if (response.IsSuccessStatusCode)
            {
               Licence = JsonConvert.DeserializeObject<string>(await response.Content.ReadAsStringAsync()); 
            }
            return Licence;
        }

        /// <summary>
        /// Unlike CreatePosteInfoAsync, this returns null for an unknown id (404) or a bad reply;
        /// a failing network or server throws, so that InitPoste keeps the known id.
        /// </summary>
        public async Task<PosteInfo> UpdatePosteInfo(PosteInfo poste)
        {
            string json = "";

            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    var serializer = new DataContractJsonSerializer(typeof(PosteInfo));
                    serializer.WriteObject(ms, poste);
                    ms.Position = 0;

                    using (StreamReader sr = new StreamReader(ms))
                    {
                        json = sr.ReadToEnd();
                    }
                }

                // The id becomes the last path segment: id 42 gives .../api/PosteInfo/42.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(this._urlManager.GetUrlPosteInfo().ToString() + "/" + poste.id.ToString());
                request.ContentType = "application/json";
                request.Method = "PUT";
                Byte[] byteArray = Encoding.UTF8.GetBytes(json);
                request.ContentLength = byteArray.Length;
              

                Stream dataStream = request.GetRequestStream();
                dataStream.Write(byteArray, 0, byteArray.Length);
                dataStream.Close();
              

                WebResponse response = await request.GetResponseAsync();
               
                _logger.Info("Status Web :" + ((HttpWebResponse)response).StatusDescription);
                dataStream = response.GetResponseStream();

                StreamReader reader = new StreamReader(dataStream);
                // A body of JSON null also yields null here, the same result a 404 gives.
                PosteInfo responseFromServer = JsonConvert.DeserializeObject<PosteInfo>(reader.ReadToEnd());

                reader.Close();
                dataStream.Close();
                response.Close();

                return responseFromServer;
            }

            catch (WebException ex) when ((ex.Response as HttpWebResponse)?.StatusCode != HttpStatusCode.NotFound)
            {
                // The filter is also true when the WebException has no response, such as a timeout
                // or refused connection, because a null status differs from NotFound. Only a 404
                // skips this rethrow.
                throw;
            }
            catch (Exception ex)
            {
                // Reached for a 404 and for any non-web failure, such as a serialization error or
                // a malformed reply.
                _logger.Error("Problème lors de la récupération de la liste des items:", ex);
                return null;
            }
        }


    }
}
