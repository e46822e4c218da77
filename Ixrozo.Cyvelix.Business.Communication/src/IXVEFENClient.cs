using System;
using System.Collections.Generic;

using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Channels;
using System.Net.Sockets;

using System.Runtime.Remoting;
using Ixrozo.Cyvelix.Configuration;
using static Ixrozo.Cyvelix.Configuration.Parameter;
using Ixrozo.Cyvelix.Exception;

namespace Ixrozo.Cyvelix.Business.Communication
{
    /// <summary>
    /// Classe de communication avec l'API IxroZo de Cyvelix
    /// </summary>
    public class IXVEFENClient
    {
        /// <summary>
        /// Channel de communication vers l'API IxroZo de Cyvelix
        /// </summary>
        TcpChannel channel = null;

        /// <summary>
        /// Object distant traitant les requetes du client
        /// </summary>
        RemotingObject remoteObj = null;

        /// <summary>
        /// Liste des modules de l'application vers lesquels est offert l'acces par l'API
        /// </summary>
        private readonly string[] appModuleList = {                                                       
                                                    "PATIENT",
                                                    "IMAGERY",
                                                    "IMAGERY3D", 
                                                    "DENTALSCHEME", 
													"AGENDA",
                                                    "COURIER",
                                                    "MEDICALHISTORY",
                                                    "BILLING",
                                                    "STOCK",
                                                    "PRESCRIPTION",
                                                    "ACCOUNTING",
                                                    null
                                                 };

        /// <summary>
        /// Liste des dialogues de settings vers lesquels est offert l'acces par l'API
        /// </summary>
        private readonly string[] appSettingsList = {
                                                        "PATIENT",
                                                        "IMAGERY",
                                                        "ACQUISITION",
                                                        "CARE",
                                                        "AGENDA",
                                                        "COURIER",
                                                        "BILLING",
                                                        "STOCK",
                                                        "PRESCRIPTION",
                                                        "ACCOUNTING",
                                                        null
                                                    };


        /// <summary>
        /// Sexe du patient
        /// </summary>
        public enum PatientSex
        {
            Undefined   = 0,
            Male        = 1,
            Female      = 2,
        }

        /// <summary>
        /// Verifie si cet instance du client de communication ouvert un channel vers l'application dentaire Cyvelix avec les methodes distantes disponibles
        /// </summary>
        private bool IsStarted { get { return (channel != null) && (remoteObj != null); } }

        /// <summary>
        /// Constructeur du client de communication IxroZo de Cyvelix
        /// </summary>
        public IXVEFENClient()
        {
        }

        /// <summary>
        /// Demarre le client de communication avec l'application dentaire Cyvelix
        /// </summary>
        /// <returns>Flag indiquant l'etat de reussite ou non</returns>
        private bool StartRemotingClient()
        {
            // A channel already open is reused, which lets nested calls such as PatientSelect
            // inside ToothSelect run on the caller's connection.
            if (IsStarted)
            {
                return true;
            }

            // A new TcpChannel is registered for every call, because every public method closes it
            // again in its finally block.
            channel = new TcpChannel();
            ChannelServices.RegisterChannel(channel, false);
            // The port comes from the "Communication/APIRemotePort" parameter and falls back to
            // 37012 when it is not set; the client and the application must agree on this value.
            string port = ParameterAccess.GetParamValue(RangeParameter.Machine, "Communication", "APIRemotePort", "37012");
            // Activator.GetObject only builds a transparent proxy and does not contact the server,
            // so an unreachable application surfaces later as a SocketException (a RemotingException under Mono) from CallService,
            // not as a null here.
            remoteObj = (RemotingObject)Activator.GetObject(typeof(RemotingObject), "tcp://localhost:" + port + @"/RemoteAccess");
            // When the proxy is null the channel is forgotten but stays registered with
            // ChannelServices, since StopRemotingClient is not called on this path.
            if (remoteObj == null)
            {
                channel = null;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Arrete le channel de communication avec l'application dentaire Cyvelix
        /// </summary>
        private void StopRemotingClient()
        {
            // Stopping twice is harmless: the second call sees a null channel and returns at once.
            if (channel == null)
            {
                return;
            }
            // The channel must be unregistered before the next StartRemotingClient registers a new
            // one, so the order is unregister first, then clear both fields.
            ChannelServices.UnregisterChannel(channel);
            channel = null;
            remoteObj = null;
        }

        /// <summary>
        /// Retourne le message lie au code d'erreur en parametre 
        /// </summary>
        /// <returns>Message d'erreur</returns>
        public String ErrorGetMessage(int ErrCode)
        {
            try
            {
                //Demarrage du channel de communication avec le serveur d'API de Cyvelix
                if (!StartRemotingClient())
                {
                    return null;
                }

                //Appel de l'API
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("ErrorCode", ErrCode);
                // The reply replaces the request dictionary; a reply without "ErrorMsg" falls
                // through to null.
                parameters = remoteObj.CallService("ErrorGetMessage", parameters);
                if (parameters.ContainsKey("ErrorMsg"))
                {
                    return (string)parameters["ErrorMsg"];
                }
            }
            catch (System.Exception ex) when (ex is SocketException || ex is RemotingException)
            {
                // Unlike the other methods, a connection failure here returns a readable text
                // rather than a code, and the exception is not logged.
                return "Cannot reach application, either the application is not started or something blocks the communication.";
            }
            catch (System.Exception ex)
            {
                // Any other failure is logged and the method returns null after the channel is
                // closed.
                ExceptionManager.CatchException(ex);
            }
            finally
            {
                StopRemotingClient();
            }
            return null;
        }

        /// <summary>
        /// Donne la liste des modules de l'application vers lesquels est offert l'acces par l'API
        /// </summary>
        /// <returns>Chaine d'identifiants</returns>
        public string[] GetAppModulesList()
        {
            // The same array instance is returned on each call, so a caller changing its items
            // changes the list for this client too. The last item is null and marks the end of the
            // list.
            return appModuleList;
        }

        /// <summary>
        /// Donne la liste des fenetres de parametres de l'application vers lesquels est offert l'acces par l'API
        /// </summary>
        /// <returns>Chaine d'identifiants</returns>
        public string[] GetAppSettingsList()
        {
            // Same rule as the modules list: shared array ending with a null entry.
            return appSettingsList;
        }

        /// <summary>
        /// Fermeture de l'application
        /// </summary>
        /// <param name="silent">si vrai ferme l'ensemble des fenetres restantes</param>
        /// <returns>Code d'erreur (0 si OK)</returns> 
        public int AppClose(bool silent)
        {
            try
            {
                //Demarrage du channel de communication avec le serveur d'API de Cyvelix
                if (!StartRemotingClient())
                {
                    // -200 means the application could not be reached; it is returned both when no
                    // proxy is obtained and on SocketException.
                    return -200;
                }

                //Appel de l'API
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                // Booleans are sent to the server as the strings "1" and "0".
                parameters.Add("Silent", silent ? "1" : "0");
                parameters = remoteObj.CallService("AppClose", parameters);
                // A missing "ReturnValue" key throws KeyNotFoundException, which the general catch
                // logs and turns into -1.
                return (int)parameters["ReturnValue"];
            }
            catch (System.Exception ex) when (ex is SocketException || ex is RemotingException)
            {
                ExceptionManager.CatchException(ex);
                return -200;
            }
            catch (System.Exception ex)
            {
                ExceptionManager.CatchException(ex);
            }
            finally
            {
                StopRemotingClient();
            }
            // -1 is reached only after a non-socket exception was logged; the finally block has
            // already closed the channel.
            return -1;
        }

        /// <summary>
        /// Affiche ou pas la fenetre principale souhaitée
        /// si une chaine compatible est indiquée dans tagForm, affiche également la fenetre de l'outil si disponible
        /// </summary>
        /// <param name="visible">flag d'affichage ou non de la fenetre</param>
        /// <param name="tagForm">chaine indiquant les differentes fenetres a ouvrir, formulaire principal non compris</param>        
        /// <returns>Code d'erreur (0 si OK)</returns> 
        public int AppDisplay(bool visible, string tagForm)
        {
            try
            {
                //Demarrage du channel de communication avec le serveur d'API de Cyvelix
                if (!StartRemotingClient())
                {
                    return -200;
                }

                //Appel de l'API
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("Visible", visible ? "1" : "0");
                // TagForm is sent only when it has content, so an empty string and null both show
                // the main window alone.
                if (!string.IsNullOrEmpty(tagForm))
                {
                    parameters.Add("TagForm", tagForm);
                }

                parameters = remoteObj.CallService("AppDisplay", parameters);
                return (int)parameters["ReturnValue"];
            }
            catch (System.Exception ex) when (ex is SocketException || ex is RemotingException)
            {
                ExceptionManager.CatchException(ex);
                return -200;
            }
            catch (System.Exception ex)
            {
                ExceptionManager.CatchException(ex);
            }
            finally
            {
                StopRemotingClient();
            }
            return -1;
        }

        /// <summary>
        /// Affiche les settings de l'application
        /// </summary>
        /// <param name="tagSettings">chaine de nom des settings a ouvrir</param>        
        /// <returns>Code d'erreur (0 si OK)</returns> 
        public int AppSettings(string tagSettings, bool asynchroneMode)
        {
            try
            {
                //Demarrage du channel de communication avec le serveur d'API de Cyvelix
                if (!StartRemotingClient())
                {
                    return -200;
                }

                //Appel de l'API
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                // TagSettings is left out when empty; the keys accepted are those listed by
                // GetAppSettingsList.
                if (!string.IsNullOrEmpty(tagSettings))
                {
                    parameters.Add("TagSettings", tagSettings);
                }
                parameters.Add("AsynchronousMode", asynchroneMode ? "1" : "0");

                parameters = remoteObj.CallService("AppSettings", parameters);
                return (int)parameters["ReturnValue"];
            }
            catch (System.Exception ex) when (ex is SocketException || ex is RemotingException)
            {
                ExceptionManager.CatchException(ex);
                return -200;
            }
            catch (System.Exception ex)
            {
                ExceptionManager.CatchException(ex);
            }
            finally
            {
                StopRemotingClient();
            }
            return -1;
        }

        /// <summary>
        /// Met à jour les données d'un patient en table IxroZo
        /// </summary>
        /// <param name="IdPatientExternal">Id du patient externe</param>
        /// <param name="Name">Nom du Patient</param>
        /// <param name="FirstName">Prénom du Patient</param>
        /// <param name="BirthDate">Date de naissance du patient</param>
        /// <param name="SecuNumber">Numéro de sécu du patient</param>
        /// <param name="Sex">Sexe du patient (Male = 1; Female = 2)</param>
        /// <param name="Civility">Titre du patient</param>
        /// <param name="MaidenName">Nom de jeune fille du patient</param>
        /// <param name="RecordNumber">Numéro de dossier du patient</param>
        /// <param name="Profession">Profession du patient</param>
        /// <param name="Address1">Adresse ligne 1 du patient</param>
        /// <param name="Address2">Adresse ligne 2 du patient</param>
        /// <param name="Address3">Adresse ligne 3 du patient</param>
        /// <param name="ZipCode">Code postal du patient</param>
        /// <param name="City">Ville du patient</param>
        /// <param name="Country">Pays du patient</param>
        /// <param name="Tel1">Téléphone1 du patient</param>
        /// <param name="Tel2">Téléphone2 du patient</param>
        /// <param name="FaxNumber">Fax du patient</param>
        /// <param name="Email">EMail du patient</param>
        /// <returns>Code d'erreur (0 si OK)</returns>
        public int PatientUpdate(string IdPatientExternal, string Name, string FirstName, string BirthDate, string SecuNumber, int? Sex,
                                 string Civility, string MaidenName, string RecordNumber, string Profession,
                                 string Address1, string Address2, string Address3, string ZipCode, string City, string Country,
                                 string Tel1, string Tel2, string FaxNumber, string Email)
        {
            try
            {
                //Verification des parametres
                if (string.IsNullOrEmpty(IdPatientExternal) && string.IsNullOrEmpty(Name))
                {
                    // -2 is the code used throughout this class for invalid input detected on the
                    // client side.
                    return -2;
                }

                //Demarrage du channel de communication avec le serveur d'API de Cyvelix
                if (!StartRemotingClient())
                {
                    return -200;
                }

                //Parametres de la fonction
                if ((Sex > 2) || (Sex < 1))
                {
                    Sex = 0;
                }

                Dictionary<string, object> parameters = new Dictionary<string, object>();
                // Empty or null fields are still sent under their keys, so the server receives
                // every key even when the value is missing.
                parameters.Add("IDPatientExternal", IdPatientExternal);
                parameters.Add("PatientName", Name);
                parameters.Add("PatientFirstName", FirstName);

                parameters.Add("PatientBirthDate", BirthDate);
                parameters.Add("PatientNumeroSS", SecuNumber);
                parameters.Add("PatientSex", Sex);

                parameters.Add("PatientCivility", Civility);
                parameters.Add("PatientMaidenName", MaidenName);
                parameters.Add("PatientRecordNumber", RecordNumber);
                parameters.Add("PatientProfession", Profession);

                parameters.Add("PatientAddress1", Address1);
                parameters.Add("PatientAddress2", Address2);
                parameters.Add("PatientAddress3", Address3);
                parameters.Add("PatientZipCode", ZipCode);
                parameters.Add("PatientCity", City);
                parameters.Add("PatientCountry", Country);

                parameters.Add("PatientTel1", Tel1);
                parameters.Add("PatientTel2", Tel2);
                parameters.Add("PatientFax", FaxNumber);
                parameters.Add("PatientEmail", Email);

                parameters = remoteObj.CallService("PatientUpdate", parameters);
                return (int)parameters["ReturnValue"];
            }
            catch (System.Exception ex) when (ex is SocketException || ex is RemotingException)
            {
                ExceptionManager.CatchException(ex);
                return -200;
            }
            catch (System.Exception ex)
            {
                ExceptionManager.CatchException(ex);
            }
            finally
            {
                StopRemotingClient();
            }
            return -1;
        }

        /// <summary>
        /// Archive un patient en table IxroZo
        /// </summary>
        /// <param name="idPatientExternal">Id du patient externe</param> 
        /// <returns>Code d'erreur (0 si OK)</returns>
        public int PatientArchive(string idPatientExternal)
        {
            try
            {
                //Verification des parametres
                if (string.IsNullOrEmpty(idPatientExternal))
                {
                    return -2;
                }

                //Demarrage du channel de communication avec le serveur d'API de Cyvelix
                if (!StartRemotingClient())
                {
                    return -200;
                }

                //Appel de l'API
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("IDPatientExternal", idPatientExternal);
                parameters = remoteObj.CallService("PatientArchive", parameters);
                return (int)parameters["ReturnValue"];
            }
            catch (System.Exception ex) when (ex is SocketException || ex is RemotingException)
            {
                ExceptionManager.CatchException(ex);
                return -200;
            }
            catch (System.Exception ex)
            {
                ExceptionManager.CatchException(ex);
            }
            finally
            {
                StopRemotingClient();
            }
            return -1;
        }

        /// <summary>
        /// Enleve l'archivage d'un patient en table IxroZo
        /// </summary>
        /// <param name="idPatientExternal">Id du patient externe</param>
        /// <returns>Code d'erreur (0 si OK)</returns>
        public int PatientUnarchive(string idPatientExternal)
        {
            try
            {
                //Verification des parametres
                if (string.IsNullOrEmpty(idPatientExternal))
                {
                    return -2;
                }
                //Demarrage du channel de communication avec le serveur d'API de Cyvelix
                if (!StartRemotingClient())
                {
                    return -200;
                }

                //Appel de l'API
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("IDPatientExternal", idPatientExternal);
                parameters = remoteObj.CallService("PatientUnarchive", parameters);
                return (int)parameters["ReturnValue"];
            }
            catch (System.Exception ex) when (ex is SocketException || ex is RemotingException)
            {
                ExceptionManager.CatchException(ex);
                return -200;
            }
            catch (System.Exception ex)
            {
                ExceptionManager.CatchException(ex);
            }
            finally
            {
                StopRemotingClient();
            }
            return -1;
        }

        /// <summary>
        /// Selectionne un patient specifique en table IxroZo
        /// </summary>
        /// <param name="idPatientExternal">Id du patient externe</param>
        /// <returns>Code d'erreur (0 si OK)</returns>
        public int PatientSelect(string idPatientExternal)
        {
            try
            {
                //Verification des parametres
                if (string.IsNullOrEmpty(idPatientExternal))
                {
                    return -2;
                }
                //Demarrage du channel de communication avec le serveur d'API de Cyvelix
                if (!StartRemotingClient())
                {
                    return -200;
                }

                //Appel de l'API
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("IDPatientExternal", idPatientExternal);
                parameters = remoteObj.CallService("PatientSelect", parameters);
                return (int)parameters["ReturnValue"];
            }
            catch (System.Exception ex) when (ex is SocketException || ex is RemotingException)
            {
                ExceptionManager.CatchException(ex);
                return -200;
            }
            catch (System.Exception ex)
            {
                ExceptionManager.CatchException(ex);
            }
            finally
            {
                StopRemotingClient();
            }
            return -1;
        }

        /// <summary>
        /// Selectionne un patient judiciaire
        /// </summary>
        /// <param name="name">Nom du patient judiciaire</param>
        /// <param name="firstName">Prenom du patient judiciaire</param>
        /// <returns>Code d'erreur (0 si OK)</returns>
        public int PatientSelect(string name, string firstName)
        {
            try
            {
                // A patient can be selected by name alone or by first name alone; only both empty
                // is rejected.
                if (string.IsNullOrEmpty(name) && string.IsNullOrEmpty(firstName))
                {
                    return -2;
                }
                //Demarrage du channel de communication avec le serveur d'API de Cyvelix
                if (!StartRemotingClient())
                {
                    return -200;
                }

                //Appel de l'API
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("PatientName", name);
                parameters.Add("PatientFirstName", firstName);
                // This overload uses the same "PatientSelect" service as the id overload and is
                // told apart only by sending name keys instead of "IDPatientExternal".
                parameters = remoteObj.CallService("PatientSelect", parameters);
                return (int)parameters["ReturnValue"];
            }
            catch (System.Exception ex) when (ex is SocketException || ex is RemotingException)
            {
                ExceptionManager.CatchException(ex);
                return -200;
            }
            catch (System.Exception ex)
            {
                ExceptionManager.CatchException(ex);
            }
            finally
            {
                StopRemotingClient();
            }
            return -1;
        }

        /// <summary>
        /// Affiche le SofTooth sur l'ensemble des dents d'une arcade
        /// </summary>
        /// <param name="idPatientExternal">Id du patient externe</param> 
        /// <param name="asynchroneMode">flag d'affichage en mode asynchrone ou non</param> 
        /// <returns>Code d'erreur (0 si OK)</returns>
        public int ToothOpenDentalArch(string idPatientExternal, bool asynchroneMode)
        {
            try
            {
                int ret = 0;
                //Demarrage du channel de communication avec le serveur d'API de Cyvelix
                if (!StartRemotingClient())
                {
                    return -200;
                }

                //Si un id patient a ete ecrit, selectionner le patient en premier lieu
                if (!string.IsNullOrEmpty(idPatientExternal))
                {
                    // PatientSelect closes the shared channel in its own finally block, so after
                    // it returns the connection is gone even when it succeeded.
                    ret = PatientSelect(idPatientExternal);
                }

                // A nonzero code from the patient selection (for example -2 or -200) is returned
                // as is and the tooth view is not opened.
                if (ret == 0)
                {
                    //La selection du patient a pu fermer le channel de communication
                    if (!StartRemotingClient())
                    {
                        return -200;
                    }
                    Dictionary<string, object> parameters = new Dictionary<string, object>();
                    parameters.Add("AsynchronousMode", asynchroneMode ? "1" : "0");
                    parameters = remoteObj.CallService("ToothOpenDentalArch", parameters);
                    return (int)parameters["ReturnValue"];
                }
                else
                {
                    return ret;
                }
            }
            catch (System.Exception ex) when (ex is SocketException || ex is RemotingException)
            {
                ExceptionManager.CatchException(ex);
                return -200;
            }
            catch (System.Exception ex)
            {
                ExceptionManager.CatchException(ex);
                // Here -1 is returned inside the catch, so no code path leaves the method without
                // a return.
                return -1;
            }
            finally
            {
                StopRemotingClient();
            }
        }

        /// <summary>
        /// Selectionne des dents dans le SofTooth
        /// </summary>
        /// <param name="idPatientExternal">Id du patient externe</param> 
        /// <param name="FDIToothsNumber">Numéro FDI des dents</param> 
        /// <returns>Code d'erreur (0 si OK)</returns>
        public int ToothSelect(string idPatientExternal, string FDIToothsNumber)
        {
            try
            {
                int ret = 0;
                //Demarrage du channel de communication avec le serveur d'API de Cyvelix
                if (!StartRemotingClient())
                {
                    return -200;
                }


                //Si un id patient a ete ecrit, selectionner le patient en premier lieu
                if (!string.IsNullOrEmpty(idPatientExternal))
                {
                    // PatientSelect stops the channel on return, which is why it is opened again
                    // below before calling ToothSelect.
                    ret = PatientSelect(idPatientExternal);
                }

                if (ret == 0)
                {
                    //La selection du patient a pu fermer le channel de communication
                    if (!StartRemotingClient())
                    {
                        return -200;
                    }
                    Dictionary<string, object> parameters = new Dictionary<string, object>();
                    parameters.Add("Teeth", FDIToothsNumber);
                    parameters = remoteObj.CallService("ToothSelect", parameters);
                    return (int)parameters["ReturnValue"];
                }
                else
                {
                    return ret;
                }
            }
            catch (System.Exception ex) when (ex is SocketException || ex is RemotingException)
            {
                ExceptionManager.CatchException(ex);
                return -200;
            }
            catch (System.Exception ex)
            {
                ExceptionManager.CatchException(ex);
                return -1;
            }
            finally
            {
                StopRemotingClient();
            }
        }

        /// <summary>
        /// Ouvre, sélectionne une image en module d'imagerie
        /// </summary>
        /// <param name="IDImage">Code 4 chiffres de l'image</param>       
        /// <returns>Code d'erreur (0 si OK)</returns>
        public int ImageOpen(string idPatientExternal, string IDImage)
        {
            try
            {                 
                int ret = 0;
                //Verification des parametres
                if (string.IsNullOrEmpty(IDImage))
                {
                    return -2;
                }

                // Both the image code and the patient id are required, because the patient must be
                // selected before the image can be opened.
                if (string.IsNullOrEmpty(idPatientExternal))
                {
                    return -2;
                }
                //Selectionner le patient en premier lieu
                ret = PatientSelect(idPatientExternal);
                if (ret != 0)
                {
                    return ret;
                }
                //Afficher le module d'imagerie
                ret = AppDisplay(true, "IMAGERY");
                if (ret != 0)
                {
                    return ret;
                }

                //Demarrage du channel de communication avec le serveur d'API de Cyvelix
                if (!StartRemotingClient())
                {
                    return -200;
                }

                //Appel de l'API
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("IDImage", IDImage);
                parameters.Add("IDPatientExternal", idPatientExternal);
                parameters = remoteObj.CallService("ImageOpen", parameters);
                return (int)parameters["ReturnValue"];
            }
            catch (System.Exception ex) when (ex is SocketException || ex is RemotingException)
            {
                ExceptionManager.CatchException(ex);
                return -200;
            }
            catch (System.Exception ex)
            {
                ExceptionManager.CatchException(ex);
                return -1;
            }
            finally
            {
                StopRemotingClient();
            }
        }

        public int AppointmentAdd(string IdPatientExternal, string IDPratitionerExternal, string IdChairExternal, string Date, int Duration, bool Private)
        {
            // Unlike the other methods, a missing practitioner or date throws ArgumentException to
            // the caller instead of returning an error code.
            if (string.IsNullOrEmpty(IDPratitionerExternal))
            {
                throw new ArgumentException(@"Erreur : la chaine IDPractitionerExternal est null ou vide.", "IDPractitionerExternal");
            }
            if (string.IsNullOrEmpty(Date))
            {
                throw new ArgumentException(@"Erreur : la chaine Date est null ou vide.", "Date");
            }

            try
            {
                //Demarrage du channel de communication avec le serveur d'API de Cyvelix
                if (!StartRemotingClient())
                {
                    return -200;
                }

                // A private appointment may have no patient; a non-private one needs a patient id
                // and otherwise returns -2.
                if (string.IsNullOrEmpty(IdPatientExternal) && !Private)
                {
                    return -2;
                }

                //Appel de l'API
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("IDPatientExternal", IdPatientExternal);
                parameters.Add("IDPractitionerExternal", IDPratitionerExternal);
                parameters.Add("IDChairExternal", IdChairExternal);
                parameters.Add("Date", Date);
                // Duration and Private are sent as int and bool, while the display flags elsewhere
                // are sent as the strings "1" or "0".
                parameters.Add("Duration", Duration);
                parameters.Add("Private", Private);

                parameters = remoteObj.CallService("AppointmentAdd", parameters);
                return (int)parameters["ReturnValue"];
            }
            catch (System.Exception ex) when (ex is SocketException || ex is RemotingException)
            {
                ExceptionManager.CatchException(ex);
                return -200;
            }
            catch (System.Exception ex)
            {
                ExceptionManager.CatchException(ex);
                return -1;
            }
            finally
            {
                StopRemotingClient();
            }
        }

        public int AppointmentMove(string IdPatientExternal, string IDPratitionerExternal, string IdChairExternal, string OldDate, string NewDate, int Duration, bool Private)
        {
            // The practitioner and both dates are checked before the try block, so these
            // exceptions are not caught or logged here.
            if (string.IsNullOrEmpty(IDPratitionerExternal))
            {
                throw new ArgumentException(@"Erreur : la chaine IDPractitionerExternal est null ou vide.", "IDPractitionerExternal");
            }
            if (string.IsNullOrEmpty(NewDate))
            {
                throw new ArgumentException(@"Erreur : string.IsNullOrEmpty(NewDate) == true", "NewDate");
            }
            if (string.IsNullOrEmpty(OldDate))
            {
                throw new ArgumentException(@"Erreur : string.IsNullOrEmpty(OldDate) == true", "OldDate");
            }

            try
            {
                //Demarrage du channel de communication avec le serveur d'API de Cyvelix
                if (!StartRemotingClient())
                {
                    return -200;
                }

                // Same rule as AppointmentAdd: only private appointments may be moved without a
                // patient id.
                if (string.IsNullOrEmpty(IdPatientExternal) && !Private)
                {
                    return -2;
                }

                //Appel de l'API
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("IDPatientExternal", IdPatientExternal);
                parameters.Add("IDPractitionerExternal", IDPratitionerExternal);
                parameters.Add("IDChairExternal", IdChairExternal);
                parameters.Add("NewDate", NewDate);
                parameters.Add("OldDate", OldDate);
                parameters.Add("Duration", Duration);
                parameters.Add("Private", Private);

                parameters = remoteObj.CallService("AppointmentMove", parameters);
                return (int)parameters["ReturnValue"];
            }
            catch (System.Exception ex) when (ex is SocketException || ex is RemotingException)
            {
                ExceptionManager.CatchException(ex);
                return -200;
            }
            catch (System.Exception ex)
            {
                ExceptionManager.CatchException(ex);
                return -1;
            }
            finally
            {
                StopRemotingClient();
            }
        }

        public int AppointmentDelete(string IdPatientExternal, string IDPratitionerExternal, string IdChairExternal, string Date)
        {
            try
            {
                //Demarrage du channel de communication avec le serveur d'API de Cyvelix
                if (!StartRemotingClient())
                {
                    return -200;
                }

                //Appel de l'API
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("IDPatientExternal", IdPatientExternal);
                parameters.Add("IDPractitionerExternal", IDPratitionerExternal);
                parameters.Add("IDChairExternal", IdChairExternal);
                parameters.Add("Date", Date);

                parameters = remoteObj.CallService("AppointmentDelete", parameters);
                return (int)parameters["ReturnValue"];
            }
            catch (System.Exception ex) when (ex is SocketException || ex is RemotingException)
            {
                ExceptionManager.CatchException(ex);
                return -200;
            }
            catch (System.Exception ex)
            {
                ExceptionManager.CatchException(ex);
                return -1;
            }
            finally
            {
                StopRemotingClient();
            }
        }

        public int AppointmentStatus(string IdPatientExternal, string IDPratitionerExternal, string IdChairExternal, string Date, int Status)
        {
            try
            {
                //Demarrage du channel de communication avec le serveur d'API de Cyvelix
                if (!StartRemotingClient())
                {
                    return -200;
                }

                //Appel de l'API
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("IDPatientExternal", IdPatientExternal);
                parameters.Add("IDPractitionerExternal", IDPratitionerExternal);
                parameters.Add("IDChairExternal", IdChairExternal);
                parameters.Add("Date", Date);
                parameters.Add("Status", Status);

                parameters = remoteObj.CallService("AppointmentStatus", parameters);
                return (int)parameters["ReturnValue"];
            }
            catch (System.Exception ex) when (ex is SocketException || ex is RemotingException)
            {
                ExceptionManager.CatchException(ex);
                return -200;
            }
            catch (System.Exception ex)
            {
                ExceptionManager.CatchException(ex);
                return -1;
            }
            finally
            {
                StopRemotingClient();
            }
        }
    }
}
