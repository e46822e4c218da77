/*
 * Holds one configuration entry and writes it to the Param table. Set updates the value of the row
 * already identified by IDParam. Add first asks ParameterAccess.SearchParam for a row with the
 * same scope. If one exists, Add adopts its id and updates the value only when it differs;
 * otherwise it inserts a new row and keeps the generated id. IDParam is therefore the state that
 * links Add, Set and the database. The two XML methods instead read and write the file that
 * ParameterAccess.GetXMLFile resolves for the range.
 */
using System.Xml;
using System.Xml.XPath;
using System.Data.SqlClient;
using System.Data;
using System.Globalization;
using System;

using Ixrozo.Cyvelix.Data;
using Ixrozo.Cyvelix.Exception;
using Ixrozo.Cyvelix.Diagnostic.Log;


namespace Ixrozo.Cyvelix.Configuration
{
    /// <summary>
    /// Classe des paramètres accessibles
    /// </summary>
    public class Parameter
    {
        /// <summary>
        /// Les différents grades de paramètres pouvant être sauvegardés
        /// </summary>
        public enum RangeParameter { Application, User, Machine, UserMachine }
        /// <summary>
        /// Database key of the row. It is null until a search, Add or AddParamDb assigns it.
        /// SetParamDb updates only this row, and AddParamDb refuses to insert while it has a value.
        /// </summary>
        private int? idParam = null;

        internal int? IDParam
        {
            get { return idParam; }
            set { idParam = value; }
        }
        private RangeParameter range;

        /// <summary>
        /// Plage à laquelle appartient le paramètre
        /// </summary>
        public RangeParameter Range
        {
            get { return range; }
            set { range = value; }
        }
        private string categorie;

        /// <summary>
        /// Catégorie du paramètre
        /// </summary>
        public string Categorie
        {
            get { return categorie; }
            set { categorie = value; }
        }
        private string code;

        /// <summary>
        /// Code du paramètre
        /// </summary>
        public string Code
        {
            get { return code; }
            set { code = value; }
        }
        private string valeur;

        /// <summary>
        /// Valeur du paramètre
        /// </summary>
        public string Valeur
        {
            get { return valeur; }
            set { valeur = value; }
        }
        private int? idUtilisateur = null;

        /// <summary>
        /// Id de l'utilisateur
        /// </summary>
        public int? IDUtilisateur
        {
            get { return idUtilisateur; }
            set { idUtilisateur = value; }
        }
        private string machine;

        /// <summary>
        /// Nom de la machine
        /// </summary>
        public string Machine
        {
            get { return machine; }
            set { machine = value; }
        }
        /// <summary>
        /// "*" means any version: SearchParamDb adds no Version filter for it, and AddParamDb
        /// stores it in place of an empty version.
        /// </summary>
        private string version = "*";

        /// <summary>
        /// Version du paramètre
        /// </summary>
        public string Version
        {
            get { return version; }
            set { version = value; }
        }
        /// <summary>
        /// Searches only match rows whose Actif is 1. AddParamDb writes this value unquoted as a
        /// number.
        /// </summary>
        private int actif = 1;

        /// <summary>
        /// 1 si actif
        /// </summary>
        public int Actif
        {
            get { return actif; }
            set { actif = value; }
        }
        private string description;

        /// <summary>
        /// Description du paramètre
        /// </summary>
        public string Description
        {
            get { return description; }
            set { description = value; }
        }
        private string debutValidite;

        /// <summary>
        /// Debut de la période de validité
        /// </summary>
        public string DebutValidite
        {
            get { return debutValidite; }
            set { debutValidite = value; }
        }
        private string finValidite;

        /// <summary>
        /// Fin de la période de validité
        /// </summary>
        public string FinValidite
        {
            get { return finValidite; }
            set { finValidite = value; }
        }
        private int? Id_FormatPreDef = null;

        /// <summary>
        /// Id du format prédéfini
        /// </summary>
        public int? IdFormatPreDef
        {
            get { return Id_FormatPreDef; }
            set { Id_FormatPreDef = value; }
        }
        private string culture;

        /// <summary>
        /// Culture d'origine du paramètre
        /// </summary>
        public string Culture
        {
            get { return culture; }
            set { culture = value; }
        }

        /// <summary>
        /// Begins with a backslash because GetXMLFile appends it directly to a special folder path
        /// to form the full file name.
        /// </summary>
        internal static string XMLParameterPartialFile = @"\IXROZO\Cyvelix\Parameters.XML";


        /// <summary>
        /// Empty constructor
        /// </summary>
        public Parameter()
        { 
        }
        
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="range">Parameter range</param>
        /// <param name="category">Parameter category</param>
        /// <param name="code">Parameter code</param>
        /// <param name="value">Parameter value</param>
        public Parameter(RangeParameter range, string category, string code, string value)
        {
            Range = range;
            Categorie = category;
            Code = code;
            Valeur = value;
            Actif = 1;
            Version = "*";
        }

        /// <summary>
        /// Change value of a parameter
        /// </summary>
        /// <param name="value">New value</param>
        /// <returns>Result</returns>
        public bool Set(string value)
        {
            try
            {
                // All four ranges go to the database, so the default branch is reached only by a
                // value cast outside the enum.
                switch (Range)
                {
                    case RangeParameter.Application:
                    case RangeParameter.User:
                    case RangeParameter.Machine:
                    case RangeParameter.UserMachine:
                        return SetParamDb(value);
                    default:
                        LogManage.WriteLog(LogManage.LogLevel.Error, "@@241:La classe de paramétre demandée n'est pas gérée ("
                            + Range.ToString() + ")");
                        return false;
                }
            }
            catch(System.Exception exc)
            {
                Cyvelix.Exception.ExceptionManager.CatchException(exc);
                return false;
            }
        }

        private bool SetParamDb(string value)
        {
            try
            {
                int nbID = 0;
                // IDParam must already hold the row key, so Set has to follow a search or Add that
                // filled it. The value is converted through DataUtility.ToStrSql with false, the
                // same form AddParamDb uses for Valeur.
                string sql = "UPDATE Param SET Valeur=" + DataUtility.ToStrSql(value, false)
                    + " WHERE IDParam=" + IDParam;
                nbID = DataManager.ExecuteNonQuery(sql, CommandType.Text);
                // Success means exactly one row changed. Zero rows, meaning no row has that id,
                // returns false.
                if(nbID==1)
                {
                    return true;
                }
                return false;
            }
            catch(System.Exception exc)
            {
                Cyvelix.Exception.ExceptionManager.CatchException(exc);
                return false;
            }
        }
        private bool SetParamXML(string value)
        {
            try
            {
                // GetXMLFile gives a path only for Machine and UserMachine, creating the file if
                // needed. Other ranges are logged and yield null, so this returns false.
                string file = ParameterAccess.GetXMLFile(Range);
                if (string.IsNullOrEmpty(file))
                {
                    return false;
                }
                XmlDocument doc = new XmlDocument();
                // With no resolver, loading does not fetch external resources referenced by the
                // file.
                doc.XmlResolver = null;
                doc.Load(file);
                // Category and code are placed in the XPath as literals. For example, category
                // Actes and code X without a version give /Parametres/Param[@Categorie='Actes' and
                // @Code='X' and @Actif='1']/Valeur. A version is compared against a child element
                // Version and appended without quotes.
                string path = "/Parametres/Param[@Categorie='" + Categorie + "' and @Code='"
                    + Code + "'";
                if (Version != "*")
                {
                    path += " and Version=" + Version;
                }
                path += " and @Actif='1']/Valeur";
                // Only the first matching Valeur element changes. The file is saved before Valeur
                // is updated, so a failed save leaves the object unchanged.
                XmlNode nd = doc.SelectSingleNode(path);
                if (nd != null)
                {
                    nd.InnerText = value;
                    doc.Save(file);
                    Valeur = value;
                }
                else
                {
                    return false;
                }
                return true;
            }
            catch(System.Exception exc)
            {
                Cyvelix.Exception.ExceptionManager.CatchException(exc);
                return false;
            }
        }

        /// <summary>
        /// Add a parameter
        /// </summary>
        /// <returns>Result</returns>
        public bool Add()
        {
            try
            {
                Parameter param = null;
                // Passing false disables the fallback to the global row. Only a row at this exact
                // scope (same user and machine where the range uses them) counts as existing. A
                // null idUtilisateur is resolved in SearchParamDb to Context.IDUtilisateur.
                param = ParameterAccess.SearchParam(Range, Categorie, Code, Version, DebutValidite, false,idUtilisateur);
                if (param != null)
                {
                    // The found id lets Set target that row. When the stored value already equals
                    // Valeur, Add returns true without writing.
                    IDParam = param.IDParam;
                    if (Valeur != param.Valeur)
                    {
                        return Set(Valeur);
                    }
                    return true;
                }
                switch (Range)
                {
                    case RangeParameter.Application:
                    case RangeParameter.User:
                    case RangeParameter.Machine:
                    case RangeParameter.UserMachine:
                        return AddParamDb();
                    default:
                        LogManage.WriteLog(LogManage.LogLevel.Error, "@@241:La classe de paramétre demandée n'est pas gérée ("
                            + Range.ToString() + ")");
                        return false;
                }
            }
            catch(System.Exception exc)
            {
                Cyvelix.Exception.ExceptionManager.CatchException(exc);
                return false;
            }
        }

        private bool AddParamDb()
        {
            try
            {
                string sql;
                object id;
                // An id already present means this object maps to a stored row, so inserting would
                // duplicate it.
                if (IDParam != null)
                {
                    LogManage.WriteLog(LogManage.LogLevel.Error, "@@242:Création de paramétre impossible : ce paramétre existe déjà");
                    return false;
                }
                // An empty version is stored as "*" so the default searches, which skip the
                // Version filter, still find the row.
                if (string.IsNullOrEmpty(Version))
                {
                    Version = "*";
                }
                sql = "INSERT Param (Categorie, Code, Valeur, IDFormatPreDef, IDUtilisateur, Machine, Culture, " +
                    "DebutValidite, FinValidite, Version, Actif, Description) VALUES (";
                sql += DataUtility.ToStrSql(Categorie) + ", " + DataUtility.ToStrSql(Code) + ", "
                    + DataUtility.ToStrSql(Valeur, false) + ", ";
                sql += DataUtility.ToStrSql(IdFormatPreDef) + ", ";
                // User scopes store the given user or, when none is set, the current Context user.
                // Application and Machine store NULL. For an Application row both IDUtilisateur
                // and Machine end up NULL, which is exactly the global default row that
                // SearchParamDb falls back to.
                if ((Range == RangeParameter.User) || (Range == RangeParameter.UserMachine))
                {
                    if (idUtilisateur == null)
                    {
                        sql += DataUtility.ToStrSql(Configuration.Context.IDUtilisateur) + ", ";
                    }
                    else
                    {
                        sql += DataUtility.ToStrSql(IDUtilisateur) + ", ";
                    }
                }
                else
                {
                    sql += "NULL, ";
                }
                // The machine column takes the current computer name, not the Machine property,
                // matching how SearchParamDb filters.
                if ((Range == RangeParameter.Machine) || (Range == RangeParameter.UserMachine))
                {
                    sql += DataUtility.ToStrSql(System.Environment.MachineName) + ", ";
                }
                else
                {
                    sql += "NULL, ";
                }
                sql +=DataUtility.ToStrSql(Culture) + ", " + DataUtility.ToStrSql(DebutValidite)
                    + ", " + DataUtility.ToStrSql(FinValidite) + ", " + DataUtility.ToStrSql(Version)
                    + ", " + Actif + ", " + DataUtility.ToStrSql(Description) + ");";
                // Sent in the same batch as the insert, so ExecuteScalar returns this identity
                // value as the first column of the first row.
                sql += "SELECT @@IDENTITY AS 'IDParam';";
                id = DataManager.ExecuteScalar(sql, CommandType.Text);
                if (id == null)
                {
                    return false;
                }
                // The returned id is kept so later Set calls update the new row and a second
                // AddParamDb is refused.
                IDParam = Convert.ToInt32(id, CultureInfo.InvariantCulture);
                return true;
            }
            catch(System.Exception exc)
            {
                Cyvelix.Exception.ExceptionManager.CatchException(exc);
                return false;
            }
        }

        private bool AddParamXML()
        {
            try
            {
                // Version is normalised here as in AddParamDb, so the attribute is written as '*'
                // when empty.
                if (string.IsNullOrEmpty(Version))
                {
                    Version = "*";
                }
                string file = ParameterAccess.GetXMLFile(Range);
                if (string.IsNullOrEmpty(file))
                {
                    return false;
                }
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(file);
                XmlDocumentFragment df = doc.CreateDocumentFragment();
                // Builds one Param element with Categorie, Code, Version and Actif attributes and
                // a Valeur child. For example, Version "*" and Actif 1 give Version='*' Actif='1'.
                // The values are concatenated into the markup as they are.
                df.InnerXml = "<Param Categorie='" + Categorie + "' Code='" + Code + "' Version='"
                    + Version + "' Actif='" + Actif.ToString(CultureInfo.InvariantCulture) + "'> <Valeur>"
                    + Valeur.ToString(CultureInfo.InvariantCulture) + "</Valeur> </Param>";
                // The new element is appended as the last child of the root Parametres element,
                // and the whole file is rewritten.
                doc.DocumentElement.AppendChild(df);
                doc.Save(file);
                return true;
            }
            catch(System.Exception exc)
            {
                Cyvelix.Exception.ExceptionManager.CatchException(exc);
                return false;
            }
        }
    }
}
