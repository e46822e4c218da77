using System.Xml.XPath;
using System.Xml;
using System.IO;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Ixrozo.Cyvelix.Exception;
using Ixrozo.Cyvelix.Diagnostic.Log;
using Ixrozo.Cyvelix.Data;
using System.Data.SqlClient;
using System.Globalization;
using System;

namespace Ixrozo.Cyvelix.Configuration
{
    /// <summary>
    /// Class containing static functions to manage parameters
    /// </summary>
    public class ParameterAccess
    {
        #region Parameter factory member

        /// <summary>
        /// Factory of parameter class
        /// </summary>
        /// <param name="range">Parameter range</param>
        /// <param name="category">Parameter category</param>
        /// <param name="code">Parameter code</param>
        /// <param name="version">Version</param>
        /// <param name="valeur">Parameter value</param>
        /// <returns>Parameter</returns>
        public static Configuration.Parameter ParameterFactory(Configuration.Parameter.RangeParameter range, string category, string code, string version, string valeur)
        {
            try
            {
                // Null for the validity bounds, id, format and user; with a User or UserMachine
                // range a null user falls back to the context user.
                return ParameterFactory(range, category, code, version, null, null, valeur, null, "", null, null);
            }
            catch (System.Exception except)
            {
                Cyvelix.Exception.ExceptionManager.CatchException(except);
                return null;
            }
        }
        /// <summary>
        /// Factory of parameter class
        /// </summary>
        /// <param name="range">Parameter range</param>
        /// <param name="category">Parameter category</param>
        /// <param name="code">Parameter code</param>
        /// <param name="version">Version</param>
        /// <param name="valeur">Parameter value</param>
        /// <param name="idUtilisateur">User id</param>
        /// <returns>Parameter</returns>
        public static Configuration.Parameter ParameterFactory(Configuration.Parameter.RangeParameter range, string category, string code, string version, string valeur, int? idUtilisateur)
        {
            try
            {
                return ParameterFactory(range, category, code, version, null, null, valeur, null, "", null, idUtilisateur); ;
            }
            catch (System.Exception except)
            {
                Cyvelix.Exception.ExceptionManager.CatchException(except);
                return null;
            }
        }
        /// <summary>
        /// Factory of parameter class
        /// </summary>
        /// <param name="range">Parameter range</param>
        /// <param name="category">Parameter category</param>
        /// <param name="code">Parameter code</param>
        /// <param name="version">Version</param>
        /// <param name="valeur">Parameter value</param>
        /// <param name="debutValidite">Starting version</param>
        /// <param name="finValidite">Ending version</param>
        /// <param name="iDParam">Parameter id</param>
        /// <param name="description">Parameter description</param>
        /// <param name="iDFormatPreDef">Predefine id</param>
        /// <param name="idUtilisateur">User id</param>
        /// <returns>Parameter</returns>
        public static Configuration.Parameter ParameterFactory(Configuration.Parameter.RangeParameter range, string category,
         string code, string version, string debutValidite, string finValidite, string valeur, int? iDParam, string description,
            int? iDFormatPreDef, int? idUtilisateur)
        {
            try
            {
                // Builds the object only and touches no storage; Add or Set must be called to
                // persist it.
                Parameter param = new Parameter();
                param.Range = range;
                param.Categorie = category;
                param.Code = code;
                // An empty or null version becomes "*", the wildcard that the search methods read
                // as "any version".
                if(string.IsNullOrEmpty(version))
                {
                    version = "*";
                }
                param.Version = version;
                param.DebutValidite = debutValidite;
                param.FinValidite = finValidite;
                param.Valeur = valeur;
                param.IDParam = iDParam;
                param.Description = description;
                param.IdFormatPreDef = iDFormatPreDef;
                param.Actif = 1;
                // The user id is set only for User and UserMachine ranges; an id passed for
                // Application or Machine is dropped.
                if ((range == Parameter.RangeParameter.User) || (range == Parameter.RangeParameter.UserMachine))
                {
                    if (idUtilisateur == null)
                    {
                        param.IDUtilisateur = Configuration.Context.IDUtilisateur;
                    }
                    else
                    {
                        param.IDUtilisateur = idUtilisateur;
                    }
                }
                // The machine is always the current one, so a parameter cannot be built for
                // another machine.
                if ((range == Parameter.RangeParameter.Machine) || (range == Parameter.RangeParameter.UserMachine))
                {
                    param.Machine = System.Environment.MachineName;
                }
                return param;
            }
            catch (System.Exception exc)
            {
                Cyvelix.Exception.ExceptionManager.CatchException(exc);
                return null;
            }
        }
        #endregion

        #region GetXMLFile member

        /// <summary>
        /// Only Machine and UserMachine map to a file; other ranges log and return null. A missing
        /// file is created empty.
        /// </summary>
        internal static string GetXMLFile(Parameter.RangeParameter range)
        {
            string file = null;
            switch (range)
            {
                case Parameter.RangeParameter.Machine:
                    file = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + Parameter.XMLParameterPartialFile;
                    break;
                case Parameter.RangeParameter.UserMachine:
                    file = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + Parameter.XMLParameterPartialFile;
                    break;
                default:
                    LogManage.WriteLog(LogManage.LogLevel.Error, "@@241:La classe de paramétre demandée n'est pas gérée ("
                        + range.ToString() + ")");
                    break;
            }
            if (file != null)
            {
                if (!File.Exists(file))
                {
                    //Creation du fichier de paramètrage
                    System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
                    if (System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(file)))
                    {
                        // The second write replaces the first, so the file ends up with only the
                        // root element and no XML declaration.
                        System.IO.File.WriteAllText(file, "<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                        System.IO.File.WriteAllText(file, "<Parametres></Parametres>");
                        if (!File.Exists(file))
                        {
                            LogManage.WriteLog(LogManage.LogLevel.Error, "Impossible to create XML parameter file : "
                                        + file);
                            file = null;
                        }
                    }
                    else
                    {
                        LogManage.WriteLog(LogManage.LogLevel.Error, "Impossible to create XML parameter file directory : "
                            + file);
                        file = null;
                    }
                }
            }
            return file;
        }

        #endregion

        #region GetParamValue member

        /// <summary>
        /// Get parameter value
        /// </summary>
        /// <param name="range">Parameter range</param>
        /// <param name="category">Parameter category</param>
        /// <param name="code">Parameter code</param>
        /// <param name="defaultValue">Default value</param>
        /// <returns>Value</returns>
        public static string GetParamValue(Parameter.RangeParameter range, string category, string code, string defaultValue)
        {
            // These overloads all pass "*" as version and no validity date, so any version and any
            // period match.
            return GetParamValue(range, category, code, "*", null, defaultValue, true, null);
        }

        /// <summary>
        /// Get parameter value
        /// </summary>
        /// <param name="range">Parameter range</param>
        /// <param name="category">Parameter category</param>
        /// <param name="code">Parameter code</param>
        /// <param name="defaultValue">Default value</param>
        /// <param name="idUtilisateur">User Id</param>
        /// <returns>Value</returns>
        public static string GetParamValue(Parameter.RangeParameter range, string category, string code, string defaultValue, int? idUtilisateur)
        {
            return GetParamValue(range, category, code, "*", null, defaultValue, true, idUtilisateur);
        }
        /// <summary>
        /// Get parameter value
        /// </summary>
        /// <param name="range">Parameter range</param>
        /// <param name="category">Parameter category</param>
        /// <param name="code">Parameter code</param>
        /// <param name="defaultValue">Default value</param>
        /// <param name="searchWithDefault">Use default if equals to true</param>
        /// <returns>Value</returns>
        public static string GetParamValue(Parameter.RangeParameter range, string category, string code, string defaultValue, bool searchWithDefault)
        {
            return GetParamValue(range, category, code, "*", null, defaultValue, searchWithDefault, null);
        }
        /// <summary>
        /// Get parameter value
        /// </summary>
        /// <param name="range">Parameter range</param>
        /// <param name="category">Parameter category</param>
        /// <param name="code">Parameter code</param>
        /// <param name="version">Version</param>
        /// <param name="defaultValue">Default value</param>
        /// <returns>Value</returns>
        public static string GetParamValue(Parameter.RangeParameter range, string category, string code, string version, string defaultValue)
        {
            return GetParamValue(range, category, code, version, null, defaultValue, true, null);
        }
        /// <summary>
        /// Get parameter value
        /// </summary>
        /// <param name="range">Parameter range</param>
        /// <param name="category">Parameter category</param>
        /// <param name="code">Parameter code</param>
        /// <param name="version">Version</param>
        /// <param name="defaultValue">Default value</param>
        /// <param name="searchWithDefault">Use default if equals to true</param>
        /// <returns>Value</returns>
        public static string GetParamValue(Parameter.RangeParameter range, string category, string code, string version, string defaultValue, bool searchWithDefault)
        {
            return GetParamValue(range, category, code, version, null, defaultValue, searchWithDefault, null);
        }
        /// <summary>
        /// Get parameter value
        /// </summary>
        /// <param name="range">Parameter range</param>
        /// <param name="category">Parameter category</param>
        /// <param name="code">Parameter code</param>
        /// <param name="version">Version</param>
        /// <param name="dateValidite">AAAAMMJJhhmmss</param>
        /// <param name="defaultValue">Default value</param>
        /// <param name="searchWithDefault">Use default if equals to true</param>
        /// <param name="idUtilisateur">User Id</param>
        /// <returns>Value</returns>
        public static string GetParamValue(Parameter.RangeParameter range, string category, string code, string version, 
            string dateValidite, string defaultValue, bool searchWithDefault, int? idUtilisateur)
        {
            Parameter param = null;
            if (string.IsNullOrEmpty(version))
            {
                version = "*";
            }
            // A null result, whether nothing was found or a failure was logged, gives the default
            // value; a stored empty value is returned as empty.
            param = GetParam(range, category, code, version, dateValidite, searchWithDefault, idUtilisateur);
            if (param != null)
            {
                return param.Valeur;
            }
            return defaultValue;
        }
        #endregion

        #region GetParam member

        /// <summary>
        /// Get a local parameter
        /// </summary>
        /// <param name="range">Parameter range</param>
        /// <param name="category">Parameter category</param>
        /// <param name="code">Parameter code</param>
        /// <returns>Parameter class</returns>
        public static Configuration.Parameter GetParam(Parameter.RangeParameter range, string category, string code)
        {
            return SearchParam(range, category, code, "*", null, true, null);
        }

        /// <summary>
        /// Get a local parameter
        /// </summary>
        /// <param name="range">Parameter range</param>
        /// <param name="category">Parameter category</param>
        /// <param name="code">Parameter code</param>
        /// <param name="searchWithDefault">Use default if equals to true</param>
        /// <returns>Parameter class</returns>
        public static Configuration.Parameter GetParam(Parameter.RangeParameter range, string category, string code, bool searchWithDefault)
        {
            return SearchParam(range, category, code, "*", null, searchWithDefault, null);
        }
        /// <summary>
        /// Get a local parameter
        /// </summary>
        /// <param name="range">Parameter range</param>
        /// <param name="category">Parameter category</param>
        /// <param name="code">Parameter code</param>
        /// <param name="version">Version</param>
        /// <param name="searchWithDefault">Use default if equals to true</param>
        /// <returns>Parameter class</returns>
        public static Configuration.Parameter GetParam(Parameter.RangeParameter range, string category, string code, string version, bool searchWithDefault)
        {
            return SearchParam(range, category, code, version, null, searchWithDefault, null);
        }
        /// <summary>
        /// Get a local parameter
        /// </summary>
        /// <param name="range">Parameter range</param>
        /// <param name="category">Parameter category</param>
        /// <param name="code">Parameter code</param>
        /// <param name="version">Version</param>
        /// <param name="searchWithDefault">Use default if equals to true</param>
        /// <param name="idUtilisateur">User Id</param>
        /// <returns>Parameter class</returns>
        public static Configuration.Parameter GetParam(Parameter.RangeParameter range, string category, string code, string version,
             bool searchWithDefault, int? idUtilisateur)
        {
            return SearchParam(range, category, code, version, null, searchWithDefault, idUtilisateur);
        }
        /// <summary>
        /// Get a local parameter
        /// </summary>
        /// <param name="range">Parameter range</param>
        /// <param name="category">Parameter category</param>
        /// <param name="code">Parameter code</param>
        /// <param name="version">Version</param>
        /// <param name="dateValidite">AAAAMMJJhhmmss</param>
        /// <param name="searchWithDefault">Use default if equals to true</param>
        /// <param name="idUtilisateur">User Id</param>
        /// <returns>Parameter class</returns>
        public static Configuration.Parameter GetParam(Parameter.RangeParameter range, string category, string code, string version,
            string dateValidite, bool searchWithDefault, int? idUtilisateur)
        {
            return SearchParam(range, category, code, version, dateValidite, searchWithDefault, idUtilisateur);
        }
        #endregion

        #region SearchParam member

        /// <summary>
        /// Every known range goes to the database; the default branch is reached only by a value
        /// cast outside the enum.
        /// </summary>
        internal static Configuration.Parameter SearchParam(Parameter.RangeParameter range, string category, string code, string version, string dateValidite, bool searchWithDefault, int? idUtilisateur)
        {
            try
            {
                Parameter param = null;
                switch (range)
                {
                    case Parameter.RangeParameter.Application:
                    case Parameter.RangeParameter.User:
                    case Parameter.RangeParameter.Machine:
                    case Parameter.RangeParameter.UserMachine:
                        param = SearchParamDb(range, category, code, version, dateValidite, searchWithDefault, idUtilisateur);
                        break;
                    default:
                        LogManage.WriteLog(LogManage.LogLevel.Error, "@@241:La classe de paramétre demandée n'est pas gérée ("
                            + range.ToString() + ")");
                        break;
                }
                return param;
            }
            catch (System.Exception exc)
            {
                Cyvelix.Exception.ExceptionManager.CatchException(exc);
                return null;
            }
        }

        /// <summary>
        /// Doubles single quotes so that values can sit inside quoted SQL literals; for example
        /// O'Neil becomes O''Neil.
        /// </summary>
        private static string EscapeSql(string value)
        {
            if (value == null)
            {
                return null;
            }
            return value.Replace("'", "''");
        }

        internal static Configuration.Parameter SearchParamDb(Parameter.RangeParameter range, string category, string code, string version,
         string dateValidite, bool searchWithDefault, int? idUtilisateur)
        {
            try
            {
                // Filled in even for Application and Machine ranges, where the query ignores it;
                // the result still carries this id.
                if (idUtilisateur == null)
                {
                    idUtilisateur = Context.IDUtilisateur;
                }
                string sql = "SELECT IDParam, Valeur, Description, IDFormatPreDef, DebutValidite, FinValidite FROM Param WHERE Categorie='"
                    + EscapeSql(category)
                    + "' AND Code='"
                    + EscapeSql(code)
                    + "' AND Actif = 1";
                // "*" leaves out the version filter, so with several versions stored the first row
                // read wins, in an order the query does not fix.
                if (version != "*")
                {
                  sql += " AND Version='"+EscapeSql(version)+"' ";
                }
                // Compares strings, so bounds and date must share the same fixed-width format
                // (AAAAMMJJhhmmss) for the ordering to hold; rows with NULL bounds never match.
                if (dateValidite != null)
                {
                    sql += " AND DebutValidite<='"
                    + EscapeSql(dateValidite) + "' AND FinValidite>='" + EscapeSql(dateValidite) + "' ";
                }
                // Keeps the shared filters in sql so the fallback can reuse them without the user
                // and machine clauses.
                string fullSql = sql;
                if ((range == Parameter.RangeParameter.User) || (range == Parameter.RangeParameter.UserMachine))
                {
                    fullSql += " AND IDUtilisateur="
                        + idUtilisateur.ToString();
                }
                // Machine name is quoted through ToStrSql rather than EscapeSql; the user id is
                // numeric and not quoted.
                if ((range == Parameter.RangeParameter.Machine) || (range == Parameter.RangeParameter.UserMachine))
                {
                    fullSql += " AND Machine="
                        + DataUtility.ToStrSql(System.Environment.MachineName);
                }
                IDataReader read = null;
                using (read = Data.DataManager.ExecuteReader(fullSql, CommandType.Text))
                {
                  try
                  {
                    if (searchWithDefault)
                    {
                        // The cast assumes the data layer returns a SqlDataReader, since HasRows
                        // is read from it.
                        if ((read == null) 
                            || (((SqlDataReader)read).HasRows == false))
                        {
                            //No results, try with default 
                            try
                            {
                                // Closes the empty reader before the second query; a close failure
                                // is ignored because the reader is dropped anyway.
                                read.Close();
                            }
                            catch
                            {
                            }
                            read = null;
                            // Fallback to the global row with no user and no machine. The using
                            // block only disposes the first reader, so the fallback reader is
                            // disposed in the finally block.
                            fullSql = sql + " AND IDUtilisateur IS NULL AND Machine IS NULL ";
                            read = Data.DataManager.ExecuteReader(fullSql, CommandType.Text);
                        }
                    }
                    if ((read == null) || (((SqlDataReader)read).HasRows==false))
                    {
                        return null;
                    }

                    // Only the first row is used; other matching rows are ignored.
                    read.Read();
                    int? id;
                

                    // DBNull turns into an empty string through ToString, so a NULL column becomes
                    // a null id.
                    if (string.IsNullOrEmpty(read["IDParam"].ToString()))
                        id = null;
                    else
                        id = Convert.ToInt32(read["IDParam"].ToString(), CultureInfo.InvariantCulture);

                    int? id_FormatPreDef;
                    if (string.IsNullOrEmpty(read["IDFormatPreDef"].ToString()))
                        id_FormatPreDef = null;
                    else
                        id_FormatPreDef = Convert.ToInt32(read["IDFormatPreDef"].ToString(), CultureInfo.InvariantCulture);

                    // Passes back the requested version, which may be "*", not the stored row's
                    // version.
                    Parameter param = ParameterFactory(range, category, code, version, read["DebutValidite"].ToString(),
                         read["FinValidite"].ToString(), read["Valeur"].ToString(), id, read["Description"].ToString(), 
                        id_FormatPreDef, idUtilisateur);
                    read.Close();
                    return param;
                  }
                  finally
                  {
                    if (read != null)
                    {
                        read.Dispose();
                    }
                  }
                }
            }
            catch (System.Exception exc)
            {
                Cyvelix.Exception.ExceptionManager.CatchException(exc);
                return null;
            }
        }

        /// <summary>
        /// XML lookup; with searchWithDefault, UserMachine falls back once to the Machine file.
        /// Inputs are joined into the XPath as is, so a quote inside breaks the expression.
        /// </summary>
        internal static Configuration.Parameter SearchParamXML(Parameter.RangeParameter range, string category, string code,
             string version, string dateValidite, bool searchWithDefault)
        {
            try
            {
                string file = GetXMLFile(range);
                if (string.IsNullOrEmpty(file))
                {
                    return null;
                }
                XPathDocument doc;
                using (XmlReader reader = XmlReader.Create(file, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                {
                    doc = new XPathDocument(reader, XmlSpace.Default);
                }
                XPathNavigator nav = doc.CreateNavigator();
                string path = "/Parametres/Param[@Categorie='" + category + "' and @Code='"
                    + code + "'";
                if (version != "*")
                {
                    // Unlike the other tests this checks a child element Version, not an
                    // attribute.
                    path += " and Version='" + version + "'";
                }
                if (dateValidite != null)
                {
                    path += " and @DebutValidite<='"
                        + dateValidite + "' and @FinValidite>='" + dateValidite + "'";
                }
                path += " and @Actif='1']/Valeur";
                nav = nav.SelectSingleNode(path);
                doc = null;
                if (nav != null)
                {
                    Parameter param = ParameterFactory(range, category, code, version, nav.InnerXml);
                    return param;
                }
                if ((searchWithDefault) && (range == Parameter.RangeParameter.UserMachine))
                {
                    // On recherche au niveau machine
                    return SearchParamXML(Parameter.RangeParameter.Machine, category, code, version, dateValidite, true);
                }
                return null;
            }
            catch (System.Exception exc)
            {
                Cyvelix.Exception.ExceptionManager.CatchException(exc);
                return null;
            }
        }
        #endregion

        #region SetParam member

        /// <summary>
        /// Set parameter value
        /// </summary>
        /// <param name="range">Parameter Range</param>
        /// <param name="category">Category</param>
        /// <param name="code">Code</param>
        /// <param name="value">New value</param>
        /// <returns>Result</returns>
        public static bool SetParam(Parameter.RangeParameter range, string category, string code, string value)
        {
            return SetParam(range, category, code, "*", value, false, null);
        }
        /// <summary>
        /// Set parameter value
        /// </summary>
        /// <param name="range">Parameter Range</param>
        /// <param name="category">Category</param>
        /// <param name="code">Code</param>
        /// <param name="value">New value</param>
        /// <param name="idUtilisateur">The user Id</param>
        /// <returns>Result</returns>
        public static bool SetParam(Parameter.RangeParameter range, string category, string code, string value, int? idUtilisateur)
        {
            return SetParam(range, category, code, "*", value, false, idUtilisateur);
        }
        /// <summary>
        /// Set parameter value
        /// </summary>
        /// <param name="range">Parameter Range</param>
        /// <param name="category">Category</param>
        /// <param name="code">Code</param>
        /// <param name="version">Version</param>
        /// <param name="value">New value</param>
        /// <returns>Result</returns>
        public static bool SetParam(Parameter.RangeParameter range, string category, string code, string version, string value)
        {
            return SetParam(range, category, code, version, value, false, null);
        }
        /// <summary>
        /// Set parameter value
        /// </summary>
        /// <param name="range">Parameter Range</param>
        /// <param name="category">Category</param>
        /// <param name="code">Code</param>
        /// <param name="version">Version</param>
        /// <param name="value">New value</param>
        /// <param name="searchWithDefault">Search with default</param>
        /// <param name="idUtilisateur">The user Id</param>
        /// <returns>Result</returns>
        public static bool SetParam(Parameter.RangeParameter range, string category, string code, string version, 
            string value, bool searchWithDefault, int? idUtilisateur)
        {
            // Updates the row found by GetParam, otherwise creates one; searchWithDefault defaults
            // to false so a user value never overwrites the shared default row.
            try {
                if (string.IsNullOrEmpty(version))
                {
                    version = "*";
                }
                Configuration.Parameter param = GetParam(range, category, code, version, searchWithDefault, idUtilisateur);
                if (param != null)
                {
                    return param.Set(value);
                }
                param = ParameterFactory(range, category, code, version, value, idUtilisateur);
                // Add searches again and updates any match it finds, so calling it again does not
                // make a duplicate row.
                return param.Add();
            }
            catch(System.Exception exc)
            {
                Cyvelix.Exception.ExceptionManager.CatchException(exc);
                return false;
            }
        }
        #endregion
    }
}
