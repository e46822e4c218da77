/*
 * A COM-visible manager lets a host application work with pad devices and sessions through a
 * server reached by RestClient. SetServerConfiguration writes static ServerConfiguration values.
 * The licence methods return null or false until a non-blank server has been set. The device list
 * comes back from the server as a bare JSON array, which GetDevicesList and ResetBinding wrap and
 * deserialize into DeviceList. Sessions created here are kept in an instance list until
 * DeleteCyvelixPadSession deletes them successfully. Errors go to callers as CyvelixPadError
 * codes, which GetErrorMessage turns into French text.
 */
namespace LorlaRex
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows.Forms;
    using CyvelixPadLinkClient;
    using CyvelixPadLinkClient.DummyLog;
    using Newtonsoft.Json;

    /// <summary>The juliepad manager.</summary>
    [ComVisible(true)]
    [Guid("604A5CBA-89C3-48AC-8426-223FDA16AA8E")]
    [ProgId("LorlaRex.CyvelixPadManager")]
    [ComSourceInterfaces(typeof(ICyvelixPadEvents))]
    [ClassInterface(ClassInterfaceType.None)]
    public class CyvelixPadManager : ICyvelixPadManager
    {
        #region Public Methods and Operators

        /// <summary>The set server configuration.</summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="server">The server.</param>
        /// <param name="port">The port.</param>
        /// <param name="root">The root.</param>
        public void SetServerConfiguration(string protocol, string server, long port, string root)
        {
            // These are writes to static ServerConfiguration members, so the values are shared by
            // every manager instance rather than kept per object.
            ServerConfiguration.Protocol = protocol;
            ServerConfiguration.Server = server;
            // The long-to-int cast is unchecked by default, so a value above int.MaxValue wraps,
            // for example 4294967297 becomes 1.
            ServerConfiguration.Port = (int)port;
            ServerConfiguration.Root = root;
        }

        /// <summary>The get devices list.</summary>
        /// <param name="list">The list.</param>
        public long GetDevicesList(out string list)
        {
            var dev = string.Empty;
            try
            {
                // Any exception from the REST call becomes JPERR_GetDevicesList with an empty list
                // string.
                dev = RestClient.DevicesManager.GetDevices();
            }
            catch (Exception)
            {
                list = "";
                return (int)CyvelixPadError.JPERR_GetDevicesList;
            }

            // The server returns a bare array, which is wrapped so it matches DeviceList.Devices;
            // for example "[{...}]" becomes { "Devices": [{...}] }.
            dev = "{ \"Devices\": " + dev + " }";

            DeviceList lstDevices = null;
            try
            {
                // Malformed JSON is swallowed and leaves lstDevices null, so the check below then
                // reports zero devices instead of an error code.
                lstDevices = JsonConvert.DeserializeObject<DeviceList>(dev);
            }
            catch
            {
            }

            if (lstDevices == null || lstDevices.Devices == null || lstDevices.Devices.Count == 0)
            {
                list = "";
                return 0;
            }

            // Each device adds four fields, each followed by a semicolon: GUID, name, description
            // (or "?" when blank) and 1/0 for available. For example, device g1 named Pad with no
            // description, available, gives "g1;Pad;?;1;".
            var sb = new StringBuilder();
            foreach (var dvce in lstDevices.Devices)
            {
                sb.Append(dvce.GUID);
                sb.Append(";");
                sb.Append(dvce.name);
                sb.Append(";");
                sb.Append(string.IsNullOrWhiteSpace(dvce.description) ? "?" : dvce.description);
                sb.Append(";");
                sb.Append(dvce.available ? "1" : "0");
                sb.Append(";");
            }

            list = sb.ToString();
            // On success the return value is the device count, and the out string holds four
            // fields per device.
            return lstDevices.Devices.Count;
        }

        /// <summary>The configuration devices.</summary>
        public void ConfigurationDevices()
        {
            var dialog = new frmConfigDevice();
            // ShowDialog blocks the calling thread until the configuration form closes, and the
            // dialog result is not used.
            dialog.ShowDialog();
        }

        /// <summary>The create cyvelix pad session.</summary>
        /// <returns>The <see cref="ICyvelixPadSession"/>.</returns>
        public ICyvelixPadSession CreateCyvelixPadSession()
        {
            var session = new CyvelixPadSession();

            // The manager keeps every session it creates until DeleteCyvelixPadSession removes it,
            // so a session never deleted stays referenced.
            this.ListeCyvelixPadSession.Add(session);

            // Logs the new session's GUID, which is the key callers pass to
            // DeleteCyvelixPadSession.
            log.Debug(string.Format("CreateCyvelixPadSession: {0}", session.SessionGuid));
            return session;
        }

        /// <summary>The delete cyvelix pad session.</summary>
        /// <param name="sessionGuid">The session guid.</param>
        /// <returns>The error number.</returns>
        public int DeleteCyvelixPadSession(string sessionGuid)
        {
            // The lookup compares the GUID's string form with a case-sensitive Equals.
            // SingleOrDefault throws if two sessions match. The as-cast yields null for any
            // session that is not a CyvelixPadSession.
            var session =
                this.ListeCyvelixPadSession.Where(s => s.SessionGuid.ToString().Equals(sessionGuid))
                    .SingleOrDefault() as CyvelixPadSession;

            if (session == null)
            {
                return (int)CyvelixPadError.JPERR_DeleteSession;
            }

            // The session leaves the list only when Delete returns 0, so after a failed delete the
            // caller can retry with the same GUID.
            var err = session.Delete();
            if (err == 0)
            {
                // si delete ok, on supprime de la liste des sessions CyvelixPad
                this.ListeCyvelixPadSession.Remove(session);
            }

            return err;
        }

        /// <summary>
        /// resetBinding
        /// </summary>
        public int ResetBinding()
        {
            var dev = string.Empty;
            try
            {
                // This uses the same device fetch and wrapping as GetDevicesList, but any failure
                // here maps to JPERR_ResetBinding.
                dev = RestClient.DevicesManager.GetDevices();
            }
            catch (Exception)
            {
                return (int)CyvelixPadError.JPERR_ResetBinding;
            }

            dev = "{ \"Devices\": " + dev + " }";

            DeviceList lstDevices = null;
            try
            {
                // If parsing fails, lstDevices stays null, the block below is skipped and the
                // method still returns 0.
                lstDevices = JsonConvert.DeserializeObject<DeviceList>(dev);
            }
            catch
            {
            }

            try
            {
                var session = new CyvelixPadSession();
                if (session != null && lstDevices != null)
                {
                    // A temporary session opened with "UNBIND"/"DEVICE" and empty strings serves
                    // only to carry the unbind calls. It is never added to ListeCyvelixPadSession.
                    session.OpenSession("UNBIND", "DEVICE", "", "", "", "", "");
                    foreach (var dvce in lstDevices.Devices)
                    {
                        // Only devices the server reports as not available are unbound; free
                        // devices are left alone.
                        if (!dvce.available)
                        {
                            session.UnbindFromDevice(dvce.GUID);
                        }
                    }

                    // The return codes of Delete and UnbindFromDevice are ignored; only an
                    // exception turns the result into JPERR_ResetBinding.
                    session.Delete();
                }
            }
            catch (Exception)
            {
                return (int)CyvelixPadError.JPERR_ResetBinding;
            }

            return 0;
        }

        /// <summary>
        /// GetErrorMessage
        /// </summary>
        /// <param name="numError">error</param>
        /// <param name="messageError">message associateto error</param>
        /// <returns>error number</returns>
        public int GetErrorMessage(int numError, out string messageError)
        {
            // Casting an int to the enum never throws, so unmatched numbers reach the default
            // "Erreur inconnue." branch. The method returns 0 whatever the input.
            CyvelixPadError err = (CyvelixPadError)numError;
            switch (err)
            {
                case CyvelixPadError.JPERR_GetDevicesList:
                    messageError = "Impossible d'obtenir la liste des appareils.";
                    break;
                case CyvelixPadError.JPERR_NoOpenSession:
                    messageError = "La session CyvelixTab n'a pas pu se créer.";
                    break;
                case CyvelixPadError.JPERR_OpenSessionNoSession:
                    messageError = "Ouverture de session: aucune session n'a été créée.";
                    break;
                case CyvelixPadError.JPERR_DeleteSession:
                    messageError = "Impossible de fermer la session.";
                    break;
                case CyvelixPadError.JPERR_OpenSessionNoPatient:
                    messageError = "Ouverture de session: aucun patient de renseigné.";
                    break;
                case CyvelixPadError.JPERR_FailOpenSession:
                    messageError = "Echec de l'ouverture d'une session CyvelixTab.";
                    break;
                case CyvelixPadError.JPERR_CreatePatientForm:
                    messageError = "Erreur de la création du formulaire de la fiche patient.";
                    break;
                case CyvelixPadError.JPERR_CreateQMedicalForm:
                    messageError = "Erreur de la création du formulaire du questionniare médical.";
                    break;
                case CyvelixPadError.JPERR_CreateQMedicalForm2:
                    messageError = "Erreur de la création du formulaire du nouveau questionniare médical.";
                    break;
                case CyvelixPadError.JPERR_CreateCEclaireForm:
                    messageError = "Erreur de la création du formulaire du consentement éclairé.";
                    break;
                case CyvelixPadError.JPERR_GetDataNoSession:
                    messageError = "Acquisition des données: aucune session n'a été créée.";
                    break;
                case CyvelixPadError.JPERR_FailGetData:
                    messageError = "Acquisition des données: Echec de l'acquisition.";
                    break;
                case CyvelixPadError.JPERR_BindNoSession:
                    messageError = "Attribution d'un appareil: aucune session n'a été créée.";
                    break;
                case CyvelixPadError.JPERR_BindToDevice:
                    messageError = "Attribution d'un appareil: impossible d'attribuer l'appareil à cette session.";
                    break;
                case CyvelixPadError.JPERR_FailBindToDevice:
                    messageError = "Attribution d'un appareil: Echec de l'attribution d'un apapreil à cette session";
                    break;
                case CyvelixPadError.JPERR_UnbindNoSession:
                    messageError = "Libération d'un appareil: aucune session n'a été créée.";
                    break;
                case CyvelixPadError.JPERR_UnbindFromDevice:
                    messageError = "Libération d'un appareil: impossible de libérer l'appareil de cette session.";
                    break;
                case CyvelixPadError.JPERR_FailUnbindFromDevice:
                    messageError = "Libération d'un appareil: Echec de la libération l'appareil de cette session.";
                    break;
                case CyvelixPadError.JPERR_GetPdfNoSession:
                    messageError = "Acquisition d'un Pdf: aucune session n'a été créée.";
                    break;
                case CyvelixPadError.JPERR_GetPdfPatientNoFound:
                    messageError = "Acquisition d'un Pdf: patient non trouvé.";
                    break;
                case CyvelixPadError.JPERR_GetPdfWriteFile:
                    messageError = "Acquisition d'un Pdf: erreur sur l'ecriture du Pdf depuis le CyvelixTab.";
                    break;
                case CyvelixPadError.JPERR_FailGetPdf:
                    messageError = "Acquisition d'un Pdf: Echec de l'aquisition du Pdf.";
                    break;
                case CyvelixPadError.JPERR_GetPdfNoData:
                    messageError = "Acquisition d'un Pdf: aucune donnée à récupérer du CyvelixTab.";
                    break;
                case CyvelixPadError.JPERR_ResetBinding:
                    messageError = "Liaison CyvelixTab NON initialisée. Vérifier les paramètres de connexion.";
                    break;
                default:
                    messageError = "Erreur inconnue.";
                    break;
            }

            return 0;
        }

        /// <summary>The get version com.</summary>
        /// <returns>The <see cref="string"/>.</returns>
        public string GetVersionCOM()
        {
            var assembly = Assembly.GetExecutingAssembly();
            // The version comes from the file version resource of the assembly file on disk, not
            // from the assembly version attribute.
            return assembly != null ? FileVersionInfo.GetVersionInfo(assembly.Location).FileVersion : "";
        }

        /// <summary>The get licence details.</summary>
        /// <returns>The <see cref="ICyvelixTabLicence"/>.</returns>
        public ICyvelixTabLicence GetLicenceDetails()
        {
            // The result is null when no server is configured or the licence JSON does not
            // deserialize.
            var install = this.GetInstallInformation();
            return install?.License;
        }

        /// <summary>The send mail licence cyvelix tab.</summary>
        /// <returns>The <see cref="bool"/>.</returns>
        public bool SendMailLicenceCyvelixTab()
        {
            var install = this.GetInstallInformation();
            if (install == null)
            {
                return false;
            }
            
            // The MAPI.exe command line is four quoted arguments: an empty one, the recipient, the
            // subject and the body, followed by a numeric flags value.
            var strArgs = new StringBuilder(1024);

            strArgs.Append("\"\" ");
            strArgs.Append("\"adv@vendor.example\" ");
            strArgs.Append("\"Demande d'une licence pour le CyvelixTab\" ");
            strArgs.Append("\"");
            // Licence lines are added only when License is present; otherwise the body argument is
            // an empty quoted string. Status comes from the install object, not from License.
            if (install.License != null)
            {
               strArgs.Append("Information sur la licence : \n");
               strArgs.Append("\t\tid: " + install.License.Id + "\n");
               strArgs.Append("\t\tcustomer : " + install.License.Customer + "\n");
               strArgs.Append("\t\tstatus : " + install.Status+ "\n");
            }

            strArgs.Append("\" ");
            // The two flags are added as integers before being appended, so the last argument is 1
            // + 8 = 9.
            strArgs.Append(MAPI_LOGON_UI + MAPI_DIALOG);

            try
            {
                var asmb = Assembly.GetExecutingAssembly();
                if (asmb == null)
                {
                    return false;
                }

                // MAPI.exe must sit in the same folder as this assembly. The process is not waited
                // on, so true means only that it was launched.
                var p = Process.Start(
                    new ProcessStartInfo(Path.Combine(Path.GetDirectoryName(asmb.Location), "MAPI.exe"))
                    {
                        Arguments = strArgs.ToString(),
                        WindowStyle = ProcessWindowStyle.Minimized
                    });

                // on teste la bonne execution du MAPI
                if (p == null)
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                // Exceptions such as a missing executable are shown in a message box, which blocks
                // this call until it is dismissed.
                MessageBox.Show(e.Message);
                return false;
            }

            return true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// recuperation des informations concernant le CyvelixTab installé.
        /// </summary>
        /// <returns>Retour des informations liées au CyvelixTab installé</returns>
        private CyvelixTabInstall GetInstallInformation()
        {
            // Without a server name no request is made, which is why both licence methods need
            // SetServerConfiguration first.
            if (string.IsNullOrWhiteSpace(ServerConfiguration.Server))
            {
                return null;
            }

            // LicenseDetails is called outside the try, so its exceptions reach GetLicenceDetails
            // and SendMailLicenceCyvelixTab callers uncaught; only deserialization errors are
            // swallowed.
            var retour = RestClient.LicenseManager.LicenseDetails();
            CyvelixTabInstall install = null;
            try
            {
                install = JsonConvert.DeserializeObject<CyvelixTabInstall>(retour);
            }
            catch
            {
            }

            return install;
        }

        #endregion

        #region Private Fields

        /// <summary>The const mapi.</summary>
        private const int MAPI_LOGON_UI = 1;

        /// <summary>The const_mapi_dialog.</summary>
        private const int MAPI_DIALOG = 8;
        /// <summary>
        /// Holds every session created by this manager instance until a successful
        /// DeleteCyvelixPadSession, so a session that is never deleted stays referenced here.
        /// </summary>
        private List<ICyvelixPadSession> ListeCyvelixPadSession = new List<ICyvelixPadSession>();
        /// <summary>
        /// A single static logger is shared by all manager instances.
        /// </summary>
        private static readonly Log log = Log.GetLogger();
        #endregion


        /// <summary>
        /// Permet de trouver une fenetre en fonction du nom de classe ou du titre
        /// </summary>
        /// <param name="sClass">nom de classe</param>
        /// <param name="sWindow">titre de fenetre</param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern int FindWindow(string sClass, string sWindow);
    }
}
