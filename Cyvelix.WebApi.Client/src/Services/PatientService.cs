/*
 * Client for a patient REST API under a fixed base path, resolved against the configured URI. Each
 * request awaits a bearer token from the token service, sends it through the REST client and
 * parses the JSON reply with Newtonsoft.Json. GetActivPatientsAsync, ActivPatientsAsync and
 * GetPatientActivationProgressionAsync let exceptions escape. Every other public method catches
 * any exception, logs it and returns null, or false for HasChanged, so callers see failure as a
 * missing result. GetAsync and GetClientCarteAsync both build on GetFullAsync. HasChanged keeps a
 * change marker in the instance between calls.
 */
using CalbeVo.Diagnostic;
using CalbeVo.Extensions;
using CalbeVo.Net;
using PeltaTro.CaldelixNetModel.Extensions;
using PeltaTro.EntitiesV3;
using PeltaTro.Sms;

using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cyvelix.WebApi.Client.Services
{

    public class PatientService : BaseServiceRoot, IPatientService
    {
        /// <summary>
        /// Relative base path combined with Configuration.Uri for every call. Each method appends
        /// its own segments to it, such as "first", "{id}/rdv" or "insert".
        /// </summary>
        private readonly string API_SERVICE_BASE = "api/cyvelix/patients";
        /// <summary>
        /// Change marker last reported by the server through HasChanged. It starts at 0 and is sent
        /// back on every poll, and only a reply reporting a change replaces it.
        /// </summary>
        private long lastPatientChange_ticks = 0;

        public PatientService(IProxyConfiguration configuration, IRestClient restClient, ILogManager manager)
            : base(configuration, restClient, manager)
        {
            Logger.Info("Construction de PatientService");
        }

        /// <summary>
        /// Récupère la liste des patients avec l'url du client Cyvelix distant
        /// </summary>
        /// <returns></returns>
        public async Task<List<PatientV3>> GetAllAsync(string firstLetters, int startPatientId, int pageSize)
        {
            // The name prefix, start id and page size are sent as query arguments. A null reply
            // becomes an empty list, but an exception returns null, so callers must treat null as
            // failure and an empty list as no match.
            try
            {
                Logger.Info("Lecture des données patients");
                var args = new Dictionary<string, string> {
                    {"NameOrFirstName", firstLetters },
                    {"startPatientId", $"{startPatientId}" },
                    {"pageSize", $"{pageSize}" }
                };
                // The token is awaited before the GET starts, and a token failure lands in the
                // same catch as a network failure.
                var json = await RestClient.GET(
                    uri: $"{Configuration.Uri.Combine(API_SERVICE_BASE)}",
                    dicoParams: args,
                    timeoutSeconds: 10,
                    token: await base.TokenService.GetWebApiFullAccessTokenAsync(),
                    tokenScheme: "Bearer"
                                          );


                var myResult = JsonConvert.DeserializeObject<List<PatientV3>>(json);
                if (myResult == null)
                {
                    Logger.Info("Aucun patient trouvé");
                    return new List<PatientV3>();
                }

                return myResult;
            }
            catch (Exception e)
            {
                Logger.Error("PatientService.GetAllAsync - Echec de la lecture des patients ", e);
                return null;
            }
        }

        /// <summary>
        /// Sends the stored marker as a path segment, so the first poll asks "{base}/hasChanged/0".
        /// If the reply is {"HasChanged":true,"LastChange":42}, the marker becomes 42 and the next
        /// poll sends 42. A failed call, or a null reply that throws on res.HasChanged, returns
        /// false and leaves the marker unchanged. A failure therefore looks the same as no change,
        /// and the next poll asks again from the same marker.
        /// </summary>
        public async Task<bool> HasChanged()
        {
            try
            {
                Logger.Info("Lecture des données patients");
                var json = await RestClient.GET(
                    uri: $"{Configuration.Uri.Combine(API_SERVICE_BASE, "hasChanged", lastPatientChange_ticks.ToString())}",
                    "",
                    timeoutSeconds: 10,
                    token: await base.TokenService.GetWebApiFullAccessTokenAsync(),
                    tokenScheme: "Bearer"
                                          );
                var res = JsonConvert.DeserializeObject<ChangeEntity>(json);
                // The marker advances only on a reported change. This keeps a "no change" reply
                // from overwriting it with whatever LastChange that reply carries.
                if (res.HasChanged)
                {
                    // Change the value
                    lastPatientChange_ticks = res.LastChange;
                }

                return res.HasChanged;
            }
            catch (Exception e)
            {
                Logger.Error("PatientService.HasChanged - Echec de la lecture des patients ", e);
                return false;
            }
        }

        /// <summary>
        /// Shape of the hasChanged reply. Newtonsoft fills both properties by matching JSON names
        /// to property names.
        /// </summary>
        internal class ChangeEntity
        {
            public long LastChange { get; set; }
            public bool HasChanged { get; set; }
        }


        /// <summary>
        /// Delegates to GetFullAsync. That method already turns its own failures into null, so here
        /// null covers both a missing patient and a failed request.
        /// </summary>
        public async Task<PatientV3> GetAsync(int patientId)
        {
            try
            {
                var myResult = await this.GetFullAsync(patientId);
                if (myResult == null)
                {
                    this.Logger?.Info("GetAsync - Aucun patient trouvé");
                    return null;
                }
                this.Logger?.Info("GetAsync - Le patient a été trouvé");
                return myResult;
            }
            catch (Exception e)
            {
                Logger.Error("GetAsync - Echec de la lecture du patient à la POSITION " + patientId, e);
                return null;
            }
        }

        /// <summary>
        /// GET "{base}/first" with an empty query. Returns null both when the server sends null and
        /// when the request fails.
        /// </summary>
        public async Task<PatientV3> GetFirstAsync()
        {
            try
            {
                Logger?.Info("GetFirstAsync - Lecture de la données patient");
                var json = await RestClient.GET(
                    uri: $"{Configuration.Uri.Combine(API_SERVICE_BASE, "first")}",
                    "",
                    timeoutSeconds: 10,
                    token: await base.TokenService.GetWebApiFullAccessTokenAsync(),
                    tokenScheme: "Bearer"
                                         );

                var myResult = JsonConvert.DeserializeObject<PatientV3>(json);
                if (myResult == null)
                {
                    Logger?.Info("GetFirstAsync - Aucun patient trouvé");
                    return null;
                }
                this.Logger?.Info("GetFirstAsync - Le patient a été trouvé");
                return myResult;
            }
            catch (Exception e)
            {
                Logger?.Error("GetFirstAsync - Echec de la lecture du premier patient de la base", e);
                return null;
            }
        }

        /// <summary>
        /// Adds only the filters that were supplied and joins them with "&amp;". With
        /// practitionerPosition 3 and no dates the query is "practitionerPosition=3", and with no
        /// filters it is empty. The reply is returned as parsed, so a JSON null gives null rather
        /// than an empty list. The timeout is 20 seconds here instead of 10.
        /// </summary>
        public async Task<List<Rdv>> GetAppointementsAsync(int patientId, int? practitionerPosition = null, DateTime? from = null, DateTime? to = null)
        {
            try
            {
                List<string> argz = new List<string>();
                if (practitionerPosition != null)
                    argz.Add($"practitionerPosition={practitionerPosition.Value}");
                // Dates are sent as "yyyy-MM-dd", so any time of day in from or to is dropped
                // before the server sees it.
                if (from != null)
                    argz.Add($"from={from.Value.ToString("yyyy-MM-dd")}");
                if (to != null)
                    argz.Add($"to={to.Value.ToString("yyyy-MM-dd")}");
                var json = await RestClient.GET(
                    uri: $"{Configuration.Uri.Combine(API_SERVICE_BASE, $"{patientId}/rdv")}",
                    string.Join("&", argz),
                    timeoutSeconds: 20,
                    token: await base.TokenService.GetWebApiFullAccessTokenAsync(),
                    tokenScheme: "Bearer"
                                         );

                return JsonConvert.DeserializeObject<List<Rdv>>(json);
            }
            catch (Exception e)
            {
                Logger.Error($"Echec de la lecture des rdv pour le patient {patientId}", e);
                return null;
            }
        }

        /// <summary>
        /// GET "{base}/{patientId}". This is the single full-patient fetch that GetAsync and
        /// GetClientCarteAsync reuse.
        /// </summary>
        public async Task<PatientV3> GetFullAsync(int patientId)
        {
            try
            {
                Logger?.Info($"GetFullAsync - Lecture de la données patient pour l'INDEX {patientId}");
                var json = await RestClient.GET(
                    uri: $"{Configuration.Uri.Combine(API_SERVICE_BASE, $"{patientId}")}",
                    "",
                    timeoutSeconds: 10,
                    token: await base.TokenService.GetWebApiFullAccessTokenAsync(),
                    tokenScheme: "Bearer"
                                         );

                var myResult = JsonConvert.DeserializeObject<PatientV3>(json);
                if (myResult == null)
                {
                    Logger?.Info("GetFullAsync - Aucun patient trouvé");
                    return null;
                }
                this.Logger?.Info("GetFullAsync - Le patient a été trouvé");
                return myResult;
            }
            catch (Exception e)
            {
                Logger?.Error("GetFullAsync - Echec de la lecture du patient à la POSITION " + patientId, e);
                return null;
            }
        }


        /// <summary>
        /// The ids travel as a JSON array in the POST body, and the flags and paging go in a query
        /// that is added as a path segment. withApp is sent under the name withRdv.
        /// </summary>
        public async Task<List<PatientV3>> GetPatientsAsync(List<uint> patientsId, int indexInList = 0, int pageSize = 0, bool withSoin = false, bool withApp = false)
        {
            try
            {
                string argz = "";
                // Interpolating a bool gives "True" or "False". With the defaults the segment is
                // "In?withSoin=False&withRdv=False&indexInList=0&pageSize=0".
                argz += $"In?withSoin={withSoin}&withRdv={withApp}&indexInList={indexInList}&pageSize={pageSize}";

                // This call uses a 30-second timeout, longer than the single-patient reads.
                var json = await RestClient.POST(
                    uri: $"{Configuration.Uri.Combine(API_SERVICE_BASE, argz)}",
                    JsonConvert.SerializeObject(patientsId, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }),
                    timeoutSeconds: 30,
                    token: await base.TokenService.GetWebApiFullAccessTokenAsync(),
                    tokenScheme: "Bearer"
                                         );

                var myResult = JsonConvert.DeserializeObject<List<PatientV3>>(json);
                if (myResult == null)
                {
                    Logger?.Info("GetPatientsAsync - Aucun patients trouvé");
                    return null;
                }
                this.Logger?.Info("GetPatientsAsync - Des patients ont été trouvé");
                return myResult;
            }
            catch (Exception e)
            {
                Logger?.Error("GetPatientsAsync - Echec lors de la lectures des patients", e);
                return null;
            }
        }



        /// <summary>
        /// Fetches the full patient, then converts it with ToClientCarteAdri. A missing patient or
        /// a failed fetch both give null before any conversion runs.
        /// </summary>
        public async Task<ClientCarteAdri> GetClientCarteAsync(int patientId)
        {
            try
            {
                var myResult = await this.GetFullAsync(patientId);
                if (myResult == null)
                {
                    Logger?.Info("GetClientCarteAsync - Aucun patient trouvé");
                    return null;
                }
                this.Logger?.Info("GetClientCarteAsync - Le patient a été trouvé");
                return myResult.ToClientCarteAdri();
            }
            catch (Exception e)
            {
                Logger?.Error("GetClientCarteAsync - Echec de la lecture du patient ID " + patientId, e);
                return null;
            }
        }

        /// <summary>
        /// Only non-blank arguments become query parameters. So a blank value leaves that field out
        /// of the request and cannot be used to clear it. The first parameter added gets "?", the
        /// rest get "&amp;". Values are URL-encoded before being appended. Returns the server's
        /// boolean, or null on failure or a null reply.
        /// </summary>
        public async Task<bool?> Update(int id, string numTelSms, string email, string adresse1, string adresse2, string cp, string ville)
        {
            // Declared outside the try so that a successful parse reaches the final return after
            // the try block.
            bool? myResult = null;
            try
            {
                Logger.Info("PatientService.Update - Mise à jour du patient " + id);

                // The path is "{base}/{id}/update", and the query built below is appended to it
                // with Combine.
                var url = Configuration.Uri.Combine(API_SERVICE_BASE, id.ToString(), "update");
                string argz = string.Empty;
                // argz is still empty at this point, so the first field can take "?" directly. For
                // example, if only email "a@b" and ville "Paris" are set, argz becomes
                // "?email=a%40b&ville=Paris".
                if (!string.IsNullOrWhiteSpace(numTelSms)) argz = argz + "?numTelSms=" + Uri.EscapeDataString(numTelSms);
                if (!string.IsNullOrWhiteSpace(email)) argz = argz + (string.IsNullOrEmpty(argz) ? "?" : "&") + "email=" + Uri.EscapeDataString(email);
                if (!string.IsNullOrWhiteSpace(adresse1)) argz = argz + (string.IsNullOrEmpty(argz) ? "?" : "&") + "adresse1=" + Uri.EscapeDataString(adresse1);
                if (!string.IsNullOrWhiteSpace(adresse2)) argz = argz + (string.IsNullOrEmpty(argz) ? "?" : "&") + "adresse2=" + Uri.EscapeDataString(adresse2);
                if (!string.IsNullOrWhiteSpace(cp)) argz = argz + (string.IsNullOrEmpty(argz) ? "?" : "&") + "cp=" + Uri.EscapeDataString(cp);
                if (!string.IsNullOrWhiteSpace(ville)) argz = argz + (string.IsNullOrEmpty(argz) ? "?" : "&") + "ville=" + Uri.EscapeDataString(ville);
                url = url.Combine(argz);

                // POST with an empty body, because every value travels in the query string.
                var json = await RestClient.POST(
                    uri: $"{url}",
                    string.Empty,
                    timeoutSeconds: 10,
                    token: await base.TokenService.GetWebApiFullAccessTokenAsync(),
                    tokenScheme: "Bearer"
                                         );

                // Parsing to bool? lets a JSON null reply come back as null instead of throwing.
                myResult = JsonConvert.DeserializeObject<bool?>(json);
                if (myResult == null)
                {
                    Logger.Info("PatientService.Update - Résultat null.");
                    return null;
                }
            }
            catch (Exception e)
            {
                Logger.Error("PatientService.Update - Echec de l'update des données patient.", e);
                return null;
            }
            return myResult;
        }

        /// <summary>
        /// Insert les informations dans la base
        /// </summary>
        /// <param name="title">Civilité</param>
        /// <param name="firstname">Prénom</param>
        /// <param name="lastname">Nom de famille</param>
        /// <param name="numTelSms">N° de téléphone</param>
        /// <param name="email">Addresse mail</param>
        /// <param name="adresse1">Adresse 1</param>
        /// <param name="adresse2">Adresse 2</param>
        /// <param name="cp">Code postal</param>
        /// <param name="ville">Ville</param>
        /// <returns>Les informations patient (id, etc.)</returns>
        public async Task<PatientV3> Insert(string title, string firstname, string lastname, string numTelSms, string email, string adresse1, string adresse2, string cp, string ville)
        {
            // Holds the parsed patient so it can be returned after the try block. Any failure
            // returns null earlier.
            PatientV3 result = null;

            try
            {
                Logger.Info("PatientService.Insert - Insertion du patient " + title + " " + firstname + " " + lastname);

                var url = Configuration.Uri.Combine(API_SERVICE_BASE, "insert");
                string argz = string.Empty;
                // Same query building as Update. lastname is checked first, so whenever it is
                // present it takes the "?" and the other fields follow with "&".
                if (!string.IsNullOrWhiteSpace(lastname)) argz = argz + "?lastname=" + Uri.EscapeDataString(lastname);
                if (!string.IsNullOrWhiteSpace(title)) argz = argz + (string.IsNullOrEmpty(argz) ? "?" : "&") + "title=" + Uri.EscapeDataString(title);
                if (!string.IsNullOrWhiteSpace(firstname)) argz = argz + (string.IsNullOrEmpty(argz) ? "?" : "&") + "firstname=" + Uri.EscapeDataString(firstname);
                if (!string.IsNullOrWhiteSpace(numTelSms)) argz = argz + (string.IsNullOrEmpty(argz) ? "?" : "&") + "numTelSms=" + Uri.EscapeDataString(numTelSms);
                if (!string.IsNullOrWhiteSpace(email)) argz = argz + (string.IsNullOrEmpty(argz) ? "?" : "&") + "email=" + Uri.EscapeDataString(email);
                if (!string.IsNullOrWhiteSpace(adresse1)) argz = argz + (string.IsNullOrEmpty(argz) ? "?" : "&") + "adresse1=" + Uri.EscapeDataString(adresse1);
                if (!string.IsNullOrWhiteSpace(adresse2)) argz = argz + (string.IsNullOrEmpty(argz) ? "?" : "&") + "adresse2=" + Uri.EscapeDataString(adresse2);
                if (!string.IsNullOrWhiteSpace(cp)) argz = argz + (string.IsNullOrEmpty(argz) ? "?" : "&") + "cp=" + Uri.EscapeDataString(cp);
                if (!string.IsNullOrWhiteSpace(ville)) argz = argz + (string.IsNullOrEmpty(argz) ? "?" : "&") + "ville=" + Uri.EscapeDataString(ville);
                url = url.Combine(argz);

                // Insert uses PUT with an empty body on "{base}/insert". The server's reply is
                // parsed as the stored patient.
                var json = await RestClient.PUT(
                    uri: $"{url}",
                    string.Empty,
                    timeoutSeconds: 10,
                    token: await base.TokenService.GetWebApiFullAccessTokenAsync(),
                    tokenScheme: "Bearer"
                                         );

                var myResult = JsonConvert.DeserializeObject<PatientV3>(json);
                if (myResult == null)
                {
                    Logger.Info("PatientService.Insert - Résultat null.");
                    return null;
                }

                result = myResult;
            }
            catch (Exception e)
            {
                Logger.Error("PatientService.Insert - Echec de l'insertion des données patient.", e);
                return null;
            }
            return result;
        }


        /// <summary>
        /// GET "{base}/{patientId}/Mutuelles", parsed as a plain string array. Null means the
        /// request failed or the server sent null.
        /// </summary>
        public async Task<string[]> GetMutuelleFilesAsync(int patientId)
        {
            try
            {
                Logger?.Info($"GetMutuelleFilesAsync - Recherche des fichiers mutuelle pour le patient ID {patientId}");
                var json = await RestClient.GET(
                    uri: $"{Configuration.Uri.Combine(API_SERVICE_BASE, patientId.ToString(), "Mutuelles")}",
                    "",
                    timeoutSeconds: 10,
                    token: await base.TokenService.GetWebApiFullAccessTokenAsync(),
                    tokenScheme: "Bearer"
                                         );
                return JsonConvert.DeserializeObject<string[]>(json);
            }
            catch (Exception e)
            {
                Logger?.Error("GetMutuelleFilesAsync - Echec de la lecture fichiers mutuelle pour le patient ID " + patientId, e);
                return null;
            }
        }

        /// <summary>
        /// With the defaults the query is "pageIndex=0&amp;pageSize=200". There is no try/catch
        /// here, so network, token and parse errors reach the caller.
        /// </summary>
        public async Task<List<ActivPatient>> GetActivPatientsAsync(int pageIndex = 0, int pageSize = 200)
        {
            List<string> argz = new List<string>(new string[] { $"pageIndex={pageIndex}", $"pageSize={pageSize}" });
            var json = await RestClient.GET(
                uri: $"{Configuration.Uri.Combine(API_SERVICE_BASE, "activPatient")}",
                string.Join("&", argz),
                timeoutSeconds: 30,
                token: await base.TokenService.GetWebApiFullAccessTokenAsync(),
                tokenScheme: "Bearer"
                                     );

            return JsonConvert.DeserializeObject<List<ActivPatient>>(json);
        }

        /// <summary>
        /// The patients are sent as a JSON array, and NullValueHandling.Ignore leaves their null
        /// properties out of the body. The reply is parsed as a Guid, the same type
        /// GetPatientActivationProgressionAsync takes. No catch, so errors propagate.
        /// </summary>
        public async Task<Guid> ActivPatientsAsync(params ActivPatient[] patients)
        {
            var json = await RestClient.POST(
                uri: $"{Configuration.Uri.Combine(API_SERVICE_BASE, "activPatient")}",
                JsonConvert.SerializeObject(patients, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }),
                timeoutSeconds: 10,
                token: await base.TokenService.GetWebApiFullAccessTokenAsync(),
                tokenScheme: "Bearer"
                                     );

            return JsonConvert.DeserializeObject<Guid>(json);
        }

        /// <summary>
        /// The Guid is interpolated in its default hyphenated form as the last path segment of
        /// "{base}/activationPatientProgression/{id}". No catch, so errors propagate.
        /// </summary>
        public async Task<ActivPatientProgression> GetPatientActivationProgressionAsync(Guid activationProcessId)
        {
            var json = await RestClient.GET(
                uri: $"{Configuration.Uri.Combine(API_SERVICE_BASE, "activationPatientProgression", $"{activationProcessId}")}",
                "",
                timeoutSeconds: 10,
                token: await base.TokenService.GetWebApiFullAccessTokenAsync(),
                tokenScheme: "Bearer"
                                     );

            return JsonConvert.DeserializeObject<ActivPatientProgression>(json);
        }
    }
}
