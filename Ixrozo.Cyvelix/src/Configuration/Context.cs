/*
 * Holds the process-wide static context for the running session: country, zone, product and
 * currency settings, the current user, profile, practice, chair, practitioner and patient, and
 * related flags. The static constructor reads the region currency and calls UpdateDBValues, which
 * loads country and product values from the Parametre table and the registry. It can be called
 * again after switching databases. Init then derives the profile, first practice and practitioner
 * from IDUtilisateur. Setting IDPraticien or IDPatient refreshes their cached display fields from
 * the database. The lookup helpers turn the first row of a query into a column-name dictionary,
 * return null when there is no row, and mostly log errors through ExceptionManager instead of
 * throwing.
 */
using System;
using System.Collections.Generic;

using System.Data;
using System.Globalization;
using System.Reflection;
using System.Configuration;
using System.IO;



using Ixrozo.Cyvelix.Exception;
using Ixrozo.Cyvelix.Authorization;
using Ixrozo.Cyvelix.Data;
using Ixrozo.Cyvelix.Format;
using Microsoft.Win32;



namespace Ixrozo.Cyvelix.Configuration
{
    /// <summary>
    /// Contexte de fonctionnement :
    ///  - base de données courante
    ///  - Cabinet courant
    ///  - Praticien courant
    ///  - Utilisateur courant
    ///  - Profil courant
    ///  - Fauteuil courant
    ///  - Patient courant
    /// </summary>
    public class Context
    {

        #region Variables statiques

        static private string pays;
        static private string zone;
        static private string devise;
        static private string deviseSymbole;
        static private string nomProduit;
        static private string editionProduit;
        static private string versionProduit;
        /// <summary>
        /// User, profile and practice start at 1, so Init works on user 1 unless IDUtilisateur is
        /// assigned before it runs.
        /// </summary>
        static public int? IDUtilisateur = 1;
        static public int? IDProfil = 1;
        static public int? IDCabinet = 1;
        /// <summary>
        /// Backing field for IDPraticien. The initializer does not call FillPraticienDataContext,
        /// so the cached practitioner names stay empty until the property is set, for example by
        /// Init.
        /// </summary>
        static private int? idPraticien = 1;
        static private string idPraticienExterne = "";
        static private string civilitePraticien = "";
        static private string nomPraticien = "";
        static private string prenomPraticien = "";
        /// <summary>
        /// User ID linked to the current practitioner, filled by FillPraticienDataContext. It is
        /// not the same value as IDUtilisateur.
        /// </summary>
        static private int? idPraticienUtilisateur = null;
        static private string idPatientExterne = "";
        static public int? IDFauteuil = null;
        static private int? idPatient = null;
        static public bool ModeMasque = false;
        static private bool isSesamVitaleActive = false;
        static private bool isCarteIdentiteBelgeActive = false;
        /// <summary>
        /// Null or a value of 0 or less means the editor type has not been loaded yet;
        /// CourrierEditeurType then reads it from the user parameters.
        /// </summary>
        static private Nullable<int> courrierEditeurType = null;

        static private string civilitePatient = "";
        static private string numeroDossierPatient = "";
        static private string nomPatient = "";
        static private string prenomPatient = "";
        static public decimal SommePaiementsPatient = 0;
        static public decimal SommeRemisesPatient = 0;
        static public decimal SommeFacturesPatient = 0;
        static public decimal SommeAFacturerPatient = 0;
        /// <summary>
        /// Holds either "" or a list that passed the FDI check in the Dents setter.
        /// </summary>
        static private string dents = "";

        static public bool IsApplicationInitialized = false;
        static public bool IsApplicationClosing = false;

        /// <summary>
        /// Rights table used by GetRights. It stays null until callers assign it.
        /// </summary>
        static public DataTable dtUserRights = null;
        static public object MainForm = null;


        #endregion

        #region Constructeur statique

        /// <summary>
        /// Constructeur statique
        /// </summary>
        static Context()
        {
            // Read once from the Windows region settings at type initialization. UpdateDBValues
            // does not refresh it.
            devise = RegionInfo.CurrentRegion.CurrencyNativeName;
            deviseSymbole = RegionInfo.CurrentRegion.CurrencySymbol;
            // Runs after every static field initializer, so the defaults above are already set
            // when the database values are loaded.
            UpdateDBValues();
        }

        /// <summary>
        /// Update des valeur de contexte en fonction du changement de base de données
        /// </summary>
        public static void UpdateDBValues()
        {
            try
            {
                // Upper-cased so the later comparisons with "FR" and "BE" also match values stored
                // as, for example, "fr". If any step throws, the empty catch leaves every later
                // field at its previous value.
                pays = ParameterAccess.GetParamValue(Parameter.RangeParameter.Application, "Localisation", "Pays", "FR").ToUpperInvariant();
                zone = ParameterAccess.GetParamValue(Parameter.RangeParameter.Application, "Localisation", "Zone", "EUROPE").ToUpperInvariant();
                nomProduit = ParameterAccess.GetParamValue(Parameter.RangeParameter.Application, "Produit", "NomProduit", "Cyvelix");
                // Registry.GetValue returns the default "4.000.000" when the value is missing, and
                // null when the key itself is absent.
                versionProduit = (string)Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\IXROZO\\Cyvelix", "Version", "4.000.000");
                // The default edition depends on the country: "JFRRV" for France, "QV" for every
                // other country.
                if (Context.Pays == "FR")
                {
                    editionProduit = ParameterAccess.GetParamValue(Parameter.RangeParameter.Application, "Produit", "Edition", "JFRRV");
                }
                else
                {
                    editionProduit = ParameterAccess.GetParamValue(Parameter.RangeParameter.Application, "Produit", "Edition", "QV");

                }

                // Both flags are reset before being recomputed, so switching from a Belgian
                // database to a French one does not keep the old card flag.
                isSesamVitaleActive = false;
                isCarteIdentiteBelgeActive = false;
                // The parameter is only consulted for French editions that start with "JFR" and
                // are not "JFRRV". The French default edition therefore always leaves the flag
                // false at this point.
                if (Context.Pays == "FR" && Context.EditionProduit.StartsWith("JFR") && Context.EditionProduit != "JFRRV")
                {
                    isSesamVitaleActive = ParameterAccess.GetParamValue(Parameter.RangeParameter.Application, "Configuration", "SesamVitaleActive", "0") == "1";
                }
                else if (Pays == "BE" && File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.System) + "\\Winscard.dll")
                    && File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.System) + "\\beidlib.dll")
                    && File.Exists(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\beid35libCS.dll"))
                {
                    // For Belgium, the flag goes on only when the two system libraries and the
                    // library next to the executing assembly all exist.
                    isCarteIdentiteBelgeActive = true;
                }
                // The computed flag becomes the registry default: a missing value keeps it, "1"
                // forces it on, and any other string forces it off. Example: computed true with
                // value "0" gives false. A missing key makes GetValue return null, which also
                // gives false.
                isSesamVitaleActive = ((string)Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\IXROZO\\Cyvelix", "SesamVitaleForce", isSesamVitaleActive ? "1" : "0")) == "1";
                isCarteIdentiteBelgeActive = ((string)Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\IXROZO\\Cyvelix", "CarteIdentiteBelgeForce", isCarteIdentiteBelgeActive ? "1" : "0")) == "1";
            }
            catch
            {
            }
        }

        #endregion

        #region Initalisation

        /// <summary>
        /// Order matters: the profile and practitioner depend on IDUtilisateur, and setting
        /// IDPraticien fills the cached practitioner fields. The helpers catch their own errors and
        /// return null, so a failing lookup usually leaves a null ID while Init still returns true.
        /// It returns false only for an exception that escapes them.
        /// </summary>
        public static bool Init()
        {
            try
            {
                IDProfil = GetIDProfil(IDUtilisateur);
                IDCabinet = GetFirstIDCabinet();
                IDPraticien = GetIDPraticienByIDUtilisateur(IDUtilisateur);

                return true;
            }
            catch
            {
                return false;
            }

        }

        #endregion

        #region Propriétés statiques

        /// <summary>
        /// Pays du produit : "FR" ou "BE" (chargé depuis la table Parametre)
        /// </summary>
        static public string Pays
        {
            get
            {
                return pays;
            }
        }

        /// <summary>
        /// Zone du produit : "EUROPE" ou "CHINE" (chargé depuis la table Parametre)
        /// </summary>
        static public string Zone
        {
            get
            {
                return zone;
            }
        }


        /// <summary>
        /// Monnaie courante de la région
        /// </summary>
        static public string Devise
        {
            get
            {
                return devise;
            }
        }

        /// <summary>
        /// Symbole monétaire courant : "€"
        /// </summary>
        static public string DeviseSymbole
        {
            get
            {
                return deviseSymbole;
            }
        }

        static public string NomProduit
        {
            get
            {
                return nomProduit;
            }
        }

        static public string EditionProduit
        {
            get
            {
                return editionProduit;
            }
        }

        static public string VersionProduit
        {
            get
            {
                return versionProduit;
            }
        }

        /// <summary>
        /// Accès à l'IDPraticien de l'utilisateur courant
        /// </summary>
        static public int? IDPraticien
        {
            get
            {
                return idPraticien;
            }
            set
            {
                // The field is assigned before the refresh because FillPraticienDataContext reads
                // idPraticien, not the property.
                idPraticien = value;
                FillPraticienDataContext();
            }
        }

        /// <summary>
        /// Accès à l'IDPraticienExterne du praticien courant
        /// </summary>
        static public string IDPraticienExterne
        {
            get
            {
                return idPraticienExterne;
            }
        }

        /// <summary>
        /// Accès à la civilité du praticien courant
        /// </summary>
        static public string CivilitePraticien
        {
            get
            {
                // A null backing value is returned as "". The same pattern is used by the other
                // name getters, so callers never get null.
                if (!string.IsNullOrEmpty(civilitePraticien))
                    return civilitePraticien;
                return "";
            }
        }

        /// <summary>
        /// Accès au nom du praticien courant
        /// </summary>
        static public string NomPraticien
        {
            get
            {
                if (!string.IsNullOrEmpty(nomPraticien))
                    return nomPraticien;
                return "";
            }
        }

        /// <summary>
        /// Accès au prénom du praticien courant
        /// </summary>
        static public string PrenomPraticien
        {
            get
            {
                if (!string.IsNullOrEmpty(prenomPraticien))
                    return prenomPraticien;
                return "";
            }
        }

        /// <summary>
        /// Accès à l'IDIUtilisateur du praticien courant
        /// </summary>
        static public int? IDPraticienUtilisateur
        {
            get
            {
                return idPraticienUtilisateur;
            }
        }

        /// <summary>
        /// Accès à l'IDPatientExterne du patient courant
        /// </summary>
        static public string IDPatientExterne
        {
            get
            {
                return idPatientExterne;
            }
        }

        /// <summary>
        /// Accès à l'IDPatient du patient courant IDPatient est chargé depuis la DB elle est défini dans la classe Context
        /// </summary>
        static public int? IDPatient
        {
            get
            {
                return idPatient;
            }
            set
            {
                // Assigned first because FillPatientDataContext reads idPatient. The refresh may
                // set the ID back to null if the patient is not found.
                idPatient = value;
                FillPatientDataContext();
            }

        }

        static public bool IsSesamVitaleActive
        {
            get
            {
                return isSesamVitaleActive;
            }
        }
        static public bool IsCarteIdentiteBelgeActive
        {
            get
            {
                return isCarteIdentiteBelgeActive;
            }
        }

        static public int CourrierEditeurType
        {
            get
            {
                // Lazy load: null or a value of 0 or less triggers a read of the user parameter
                // Courrier/EditorType, with default 1. A non-numeric value such as "abc" makes
                // Convert throw and stores 1. A stored "0" converts to 0, so the parameter is read
                // again on every access.
                if (courrierEditeurType == null || ((int)courrierEditeurType) <= 0)
                {
                    int defaultEditorType = 1;
                    string value = ParameterAccess.GetParamValue(Parameter.RangeParameter.User, "Courrier", "EditorType", defaultEditorType.ToString());
                    try
                    {
                        courrierEditeurType = Convert.ToInt32(value);
                    }
                    catch
                    {
                        courrierEditeurType = defaultEditorType;
                    }
                }

                return (int)courrierEditeurType;
            }
            set
            {
                // Stored as given; a value of 0 or less is replaced by the parameter value on the
                // next read.
                courrierEditeurType = value;
            }
        }

        /// <summary>
        /// Accès à la civilité du patient courant
        /// </summary>
        static public string CivilitePatient
        {
            get
            {
                if (!string.IsNullOrEmpty(civilitePatient))
                    return civilitePatient;
                return "";
            }
        }

        /// <summary>
        /// Accès au Numéro de dossier du patient courant
        /// </summary>
        static public string NumeroDossierPatient
        {
            get
            {
                if (!string.IsNullOrEmpty(numeroDossierPatient))
                    return numeroDossierPatient;
                return "";
            }
            set
            {
                numeroDossierPatient = value;
            }
        }

        /// <summary>
        /// Accès au nom du patient courant
        /// </summary>
        static public string NomPatient
        {
            get
            {
                if (!string.IsNullOrEmpty(nomPatient))
                    return nomPatient;
                return "";
            }
        }

        /// <summary>
        /// Accès au prénom du patient courant
        /// </summary>
        static public string PrenomPatient
        {
            get
            {
                if (!string.IsNullOrEmpty(prenomPatient))
                    return prenomPatient;
                return "";
            }
        }

        static public string Dents
        {
            get
            {
                return dents;
            }
            set
            {
                try
                {
                    string newDent = value;
                    // Null or empty input clears the list without validation.
                    if (string.IsNullOrEmpty(newDent))
                    {
                        dents = "";
                    }
                    else
                    {
                        // A list that fails the FDI check is replaced by "", never stored
                        // partially.
                        if (Format.Dent.CorrectFDITeethList(newDent))
                            dents = newDent;
                        else
                            dents = "";
                    }
                }
                catch (System.Exception nEx)
                {
                    ExceptionManager.CatchException(nEx);
                    // On any exception from the check, the error is logged and the list is
                    // cleared.
                    dents = "";
                }
            }
        }

        #endregion

        #region Vues publiques statiques

        /// <summary>
        /// Permet d'obtenir les droits sur une fonction pour l'utilisateur
        /// </summary>
        /// <param name="functionName">Nom de la fonction</param>
        /// <param name="rightsName">Nom des droits</param>
        /// <returns>Le droit ou null si la fonction est inconnue</returns>
        /// 
        public static string GetRights(string functionName, string rightsName)
        {
            // The answer depends on dtUserRights having been loaded for the current user.
            return RightsManager.GetValue(dtUserRights, functionName, rightsName);

        }

        /// <summary>
        /// Permet de récupérer les informations d'un cabinet à partir de son ID stocké dans le context
        /// </summary>
        /// <returns>Dictionnaire - null si le cabinet n'est pas trouvé</returns>
        public static Dictionary<string, object> GetCabinetInfos()
        {
            try
            {
                // With no current practice, no query runs and the result is null.
                if (!IDCabinet.HasValue)
                    return null;

                return GetCabinetInfos(IDCabinet.Value);
            }
            catch (System.Exception ex)
            {
                ExceptionManager.CatchException(ex);
                return null;
            }
        }

        /// <summary>
        /// Permet de récupérer les informations du praticien stocké dans le contexte courant
        /// </summary>
        /// <returns>Dictionnaire - null si le praticien n'est pas trouvé</returns>
        public static Dictionary<string, object> GetPraticienInfos()
        {
            try
            {
                if (!IDPraticien.HasValue)
                    return null;

                return GetPraticienInfos(IDPraticien.Value);
            }
            catch (System.Exception ex)
            {
                ExceptionManager.CatchException(ex);
                return null;
            }
        }

        /// <summary>
        /// Returns the current user's row as a dictionary. The result is null if IDUtilisateur is
        /// null, the user is not found, or the lookup throws, in which case the error is logged.
        /// </summary>
        public static Dictionary<string, object> GetUtilisateurInfos()
        {
            try
            {
                if (!IDUtilisateur.HasValue)
                    return null;

                return GetUtilisateurInfos(IDUtilisateur.Value);
            }
            catch (System.Exception ex)
            {
                ExceptionManager.CatchException(ex);
                return null;
            }
        }

        /// <summary>
        /// Permet de récupérer les informations d'un patient stocké dans le contexte courant
        /// </summary>
        /// <returns>Dictionnaire - null si le patient n'est pas trouvé</returns>
        public static Dictionary<string, object> GetPatientInfos()
        {
            try
            {
                // Reads the backing field directly, which holds the same value the IDPatient
                // getter returns.
                if (idPatient == null)
                    return null;

                return GetPatientInfos(idPatient.Value);
            }
            catch (System.Exception ex)
            {
                ExceptionManager.CatchException(ex);
                return null;
            }
        }

        /// <summary>
        /// Permet de récupérer les informations d'un cabinet par l'ID
        /// </summary>
        /// <returns>Dictionnaire - null si le cabinet n'est pas trouvé</returns>
        public static Dictionary<string, object> GetCabinetInfos(int ID)
        {
            // ID is an int, so the query text only ever contains its digits. Unlike the context
            // overloads, this method does not catch database errors.
            string text = "SELECT * FROM Cabinet WHERE IDCabinet = " + ID.ToString();
            Dictionary<string, object> htCabinetInfos = new Dictionary<string, object>();

            using (IDataReader reader = DataManager.ExecuteReader(text, CommandType.Text))
            {
                // Only the first row is used. Each column name becomes a key holding the raw
                // value, including DBNull for empty columns.
                if (reader.Read())
                {
                    for (int i = 0; i < reader.FieldCount; i++)
                        htCabinetInfos.Add(reader.GetName(i), reader[reader.GetName(i)]);
                }
                else
                {
                    // No row: the result is null rather than an empty dictionary, so callers can
                    // tell "not found" from a row.
                    htCabinetInfos = null;
                }
                reader.Close();
            }

            return htCabinetInfos;
        }

        /// <summary>
        /// Permet de récupérer les informations d'un praticien par l'ID
        /// </summary>
        /// <returns>Dictionnaire - null si le praticien n'est pas trouvé</returns>
        public static Dictionary<string, object> GetPraticienInfos(int ID)
        {
            // Same row-to-dictionary pattern as GetCabinetInfos, applied to the Praticien table;
            // deleted practitioners are not filtered out.
            string text = "SELECT * FROM Praticien WHERE IDPraticien = " + ID.ToString();
            Dictionary<string, object> htPraticienInfos = new Dictionary<string, object>();

            using (IDataReader reader = DataManager.ExecuteReader(text, CommandType.Text))
            {
                if (reader.Read())
                {
                    for (int i = 0; i < reader.FieldCount; i++)
                        htPraticienInfos.Add(reader.GetName(i), reader[reader.GetName(i)]);
                }
                else
                {
                    htPraticienInfos = null;
                }
                reader.Close();
            }

            return htPraticienInfos;
        }

        /// <summary>
        /// Permet de récupérer les informations d'un utilisateur par l'ID
        /// </summary>
        /// <returns>Dictionnaire - null si l'utilisateur n'est pas trouvé</returns>
        public static Dictionary<string, object> GetUtilisateurInfos(int ID)
        {
            // Same row-to-dictionary pattern, applied to the Utilisateur table.
            string text = "SELECT * FROM Utilisateur WHERE IDUtilisateur = " + ID.ToString();
            Dictionary<string, object> htUtilisateurInfos = new Dictionary<string, object>();

            using (IDataReader reader = DataManager.ExecuteReader(text, CommandType.Text))
            {
                if (reader.Read())
                {
                    for (int i = 0; i < reader.FieldCount; i++)
                        htUtilisateurInfos.Add(reader.GetName(i), reader[reader.GetName(i)]);
                }
                else
                {
                    htUtilisateurInfos = null;
                }
                reader.Close();
            }

            return htUtilisateurInfos;
        }

        /// <summary>
        /// Looks a patient up by external ID, with the string formatted for SQL by
        /// DataUtility.ToStrSql. The first matching row wins.
        /// </summary>
        public static Dictionary<string, object> GetPatientInfosFromExtId(string ExternalId)
        {
            string text = "SELECT * FROM Patient WHERE IDPatientExterne = " + DataUtility.ToStrSql(ExternalId);

            using (IDataReader reader = DataManager.ExecuteReader(text, CommandType.Text))
            {
                if (reader.Read())
                {
                    // The dictionary is only built when a row exists. Returning from inside the
                    // using block still disposes the reader.
                    Dictionary<string, object> htPatientInfos = new Dictionary<string, object>();
                    for (int i = 0; i < reader.FieldCount; i++)
                        htPatientInfos.Add(reader.GetName(i), reader[reader.GetName(i)]);
                    return htPatientInfos;
                }
                else
                {
                    return null;
                }
            }

        }


        /// <summary>
        /// Permet de récupérer les informations d'un patient par l'ID
        /// </summary>
        /// <returns>Dictionnaire - null si le patient n'est pas trouvé</returns>
        public static Dictionary<string, object> GetPatientInfos(int ID)
        {
            // Same pattern as the external-ID lookup, keyed on IDPatient. Deleted patients are not
            // excluded here.
            string text = "SELECT * FROM Patient WHERE IDPatient = " + ID.ToString();

            using (IDataReader reader = DataManager.ExecuteReader(text, CommandType.Text))
            {
                if (reader.Read())
                {
                    Dictionary<string, object> htPatientInfos = new Dictionary<string, object>();
                    for (int i = 0; i < reader.FieldCount; i++)
                        htPatientInfos.Add(reader.GetName(i), reader[reader.GetName(i)]);
                    return htPatientInfos;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Permet de récupérer les informations d'un patient et de sa famille par l'ID
        /// </summary>
        /// <returns>Dictionnaire - null si le patient n'est pas trouvé</returns>
        public static Dictionary<string, object> GetPatientFamilleInfos(int ID)
        {
            // The left join keeps a patient with no family row, because ISNULL turns the missing
            // fm.Supprime into 0. A patient whose only family rows are deleted produces no row and
            // gives null. Deleted patients are always excluded.
            string text = "SELECT p.*, fm.* FROM Patient p LEFT OUTER JOIN FamilleMembre fm ON (fm.IDPatient = p.IDPatient) WHERE ISNULL(fm.Supprime, 0)=0 AND (p.Supprime is null or p.Supprime = 0) and p.IDPatient =" + ID.ToString();
            Dictionary<string, object> htPatientInfos = new Dictionary<string, object>();

            using (IDataReader reader = DataManager.ExecuteReader(text, CommandType.Text))
            {
                if (reader.Read())
                {
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        try
                        {
                            // p.* and fm.* share at least IDPatient, so duplicate names are
                            // skipped: the first occurrence, taken from the Patient columns, wins.
                            // The empty catch drops any column whose read fails.
                            if (!htPatientInfos.ContainsKey(reader.GetName(i)))
                                htPatientInfos.Add(reader.GetName(i), reader[reader.GetName(i)]);
                        }
                        catch
                        {
                        }
                    }
                }
                else
                {
                    htPatientInfos = null;
                }
                reader.Close();
            }

            return htPatientInfos;
        }

        #endregion

        #region Vues internes statiques

        /// <summary>
        /// Permet d'obtenir l'id du praticien à partir de l'identifiant de l'utilisateur
        /// </summary>
        /// <param name="idUtilisateur">L'identifiant de l'utilisateur</param>
        /// <returns>L'ID du praticien</returns>
        static public int? GetIDPraticienByIDUtilisateur(int? idUtilisateur)
        {
            try
            {
                if (!idUtilisateur.HasValue)
                    return null;

                // Without ORDER BY, a user linked to several non-deleted practitioners gets
                // whichever row the database returns first. Unboxing to int? gives null for a null
                // scalar; any non-int value throws and ends in the catch as null.
                string strFirstPraticien = "SELECT TOP 1 IDPraticien FROM Praticien WHERE ISNULL(Supprime,0)=0 AND IDUtilisateur = " + idUtilisateur.ToString();
                return (int?)DataManager.ExecuteScalar(strFirstPraticien, CommandType.Text);
            }
            catch (System.Exception ex)
            {
                ExceptionManager.CatchException(ex);
                return null;
            }
        }

        /// <summary>
        /// Refreshes the cached practitioner fields from idPraticien; it is called by the
        /// IDPraticien setter. A null ID clears every cached field without querying.
        /// </summary>
        static public void FillPraticienDataContext()
        {
            try
            {
                if (idPraticien == null)
                {
                    civilitePraticien = "";
                    nomPraticien = "";
                    prenomPraticien = "";
                    idPraticienUtilisateur = null;
                    idPraticienExterne = "";
                }
                else
                {
                    string text = "SELECT TOP 1 pr.Civilite, pr.Nom, pr.Prenom, pr.IDUtilisateur,pr.IDPraticienExterne FROM Praticien pr WHERE pr.IDPraticien=" + idPraticien.ToString();
                    using (IDataReader reader = DataManager.ExecuteReader(text, CommandType.Text))
                    {
                        if (reader.Read())
                        {
                            // The comparison is with null, not DBNull. A database NULL still ends
                            // up as "" because DBNull.ToString returns an empty string.
                            if (reader["Civilite"] == null)
                            {
                                civilitePraticien = "";
                            }
                            else
                            {
                                civilitePraticien = reader["Civilite"].ToString();
                            }

                            if (reader["Nom"] == null)
                            {
                                nomPraticien = "";
                            }
                            else
                            {
                                nomPraticien = reader["Nom"].ToString();
                            }

                            if (reader["Prenom"] == null)
                            {
                                prenomPraticien = "";
                            }
                            else
                            {
                                prenomPraticien = reader["Prenom"].ToString();
                            }


                            // Compared with DBNull.Value so that a practitioner without a linked
                            // user gives null instead of making Convert.ToInt32 throw.
                            idPraticienUtilisateur = reader["IDUtilisateur"] == DBNull.Value ? (int?)null : Convert.ToInt32(reader["IDUtilisateur"]);
                            if (reader["IDPraticienExterne"] == null)
                            {
                                idPraticienExterne = "";
                            }
                            else
                            {
                                idPraticienExterne = reader["IDPraticienExterne"].ToString();
                            }
                        }
                        else
                        {
                            // Practitioner not found: the name fields and linked user are cleared,
                            // while idPraticien keeps the requested value.
                            civilitePraticien = "";
                            nomPraticien = "";
                            prenomPraticien = "";
                            idPraticienUtilisateur = null;
                        }

                        reader.Close();
                    }


                }

            }
            catch (System.Exception ex)
            {
                // On a database error, the error is logged and the name fields and linked user are
                // cleared.
                ExceptionManager.CatchException(ex);
                civilitePraticien = "";
                nomPraticien = "";
                prenomPraticien = "";
                idPraticienUtilisateur = null;
            }
        }

        /// <summary>
        /// Permet de gérer les paramètres du contexte, à partir de l'IDPatient
        /// ouvre un rdr  'SELECT Civilite, Nom, Prenom FROM Patient WHERE IDPatient = " + IDPatient.ToString();'
        /// </summary>
        static public void FillPatientDataContext()
        {
            // Refreshes the cached patient fields from idPatient; it is called by the IDPatient
            // setter. DBNull columns become "" through ToString.
            try
            {
                if (idPatient == null)
                {
                    civilitePatient = "";
                    nomPatient = "";
                    prenomPatient = "";
                    numeroDossierPatient = "";
                    idPatientExterne = "";
                }
                else
                {
                    string text = "SELECT TOP 1 Civilite, Nom, Prenom , NumeroDossier,IDPatientExterne FROM Patient WHERE IDPatient = " + idPatient.ToString();
                    using (IDataReader reader = DataManager.ExecuteReader(text, CommandType.Text))
                    {
                        if (reader.Read())
                        {
                            numeroDossierPatient = reader["NumeroDossier"].ToString();
                            civilitePatient = reader["Civilite"].ToString();
                            nomPatient = reader["Nom"].ToString();
                            prenomPatient = reader["Prenom"].ToString();
                            idPatientExterne = reader["IDPatientExterne"].ToString();
                        }
                        else
                        {
                            // Patient not found: setting the property re-enters this method with
                            // null, which clears every cached patient field. Example: IDPatient =
                            // 999 with no such row leaves IDPatient null and all the names "".
                            IDPatient = null;
                        }

                        reader.Close();
                    }


                }

            }
            catch (System.Exception ex)
            {
                ExceptionManager.CatchException(ex);
                // On error, the same reset through the property clears the context after the error
                // is logged.
                IDPatient = null;
            }

        }

        /// <summary>
        /// Obtient l'ID du premier cabinet 
        /// </summary>
        /// <remarks>
        /// L'ID du premier cabinet permet de l'activer lorsqu'aucun n'a été
        /// sélectionné par l'utilisateur
        /// </remarks>
        /// <returns>ID du premier cabinet de la liste ou null</returns>
        static private int? GetFirstIDCabinet()
        {
            try
            {
                // The practice with the lowest ID is used as the default when none has been
                // chosen. An empty table or a non-int result ends as null.
                string text = "SELECT TOP 1 IDCabinet FROM Cabinet ORDER BY IDCabinet";

                return (int?)DataManager.ExecuteScalar(text, CommandType.Text);
            }
            catch (System.Exception ex)
            {
                ExceptionManager.CatchException(ex);
                return null;
            }
        }

        /// <summary>
        /// Permet de contrôler le profil d'un utilisateur par son ID
        /// </summary>
        /// <param name="IDUtilisateur">Identifiant de l'utilisateur</param>
        /// <returns>IDProfil</returns>
        static private int? GetIDProfil(int? IDUtilisateur)
        {

            try
            {
                // A null user gives a null profile without calling RightsManager.
                if (!IDUtilisateur.HasValue)
                    return null;
                else
                    return RightsManager.GetProfilUser(IDUtilisateur.Value);
            }
            catch (System.Exception ex)
            {
                ExceptionManager.CatchException(ex);
                return null;
            }

        }
        #endregion
    }
}
