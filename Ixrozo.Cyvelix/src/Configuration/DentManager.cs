using System;

using Ixrozo.Cyvelix.Data;
using Ixrozo.Cyvelix.Exception;

using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Globalization;
using System.Data.SqlClient;
using System.Data;

namespace Ixrozo.Cyvelix.Configuration
{
    /// <summary>
    /// Manage staff about Dent
    /// </summary>
    public class DentManager
    {
        /// <summary>
        /// get the dent of a patient present on his DentPatient
        /// </summary>
        /// <param name="IDPatient">Id Patient</param>
        /// <returns>List of dents in format ";11;12;13;"</returns>
        public static string GetInitialDentPatient(int IDPatient)
        {
            // Returns null only if building the string fails; a failed birth date query just
            // counts the patient as adult.
            try
            {
                // Variable de restitution
                string result = "";
                
                // Indique si le patient est encore en dessous de l'age limite des dents lacteales
                bool isAdult = true;
                // Any database or parse error is swallowed here, leaving isAdult true and adding
                // milk teeth.
                try
                {
                    //Recuperation de la date de naissance du patient
                    string query = "SELECT DateNaissance FROM Patient WHERE IDPatient = " + IDPatient.ToString();

                    Database db = Data.DataManager.DataBaseFactory();
                    using (IDataReader idr = db.ExecuteReader(CommandType.Text, query))

                    if (idr.Read())
                    {
                        // DateNaissance
                        DateTime dateNaissance = Convert.ToDateTime(idr["DateNaissance"]);

                        // Age limite
                        double ageLimite = double.Parse(Configuration.ParameterAccess.GetParamValue(Configuration.Parameter.RangeParameter.Application, "Actes", "LactealAgeLimite", "13"), CultureInfo.InvariantCulture);

                        // Date limite à partir laquelle ils les dents lacteals ne doivent plus etre extraites

                        dateNaissance = dateNaissance.AddYears((int)Math.Truncate(ageLimite));
                        // Fractional years become days at 365 per year; for example 6.5 gives 6
                        // years plus 182 days.
                        dateNaissance = dateNaissance.AddDays((int)Math.Truncate((ageLimite - Math.Truncate(ageLimite)) * 365));

                        // Despite its name, isAdult is true while the patient is still under the
                        // age limit, or when no birth date row was found.
                        isAdult = (dateNaissance > DateTime.Now);
                    }
                }
                catch
                {
                    
                }
                
                if(isAdult)
                {
                    // This list has no trailing ";" because the permanent list below begins with
                    // one.
                    result = ";51;52;53;54;55;61;62;63;64;65;71;72;73;74;75;81;82;83;84;85";
                }

                // Permanent teeth always follow; the string starts and ends with ";", so a ";NN;"
                // search matches whole numbers only.
                result += ";11;12;13;14;15;16;17;18;21;22;23;24;25;26;27;28;31;32;33;34;35;36;37;38;41;42;43;44;45;46;47;48;";
                return result;
            }
            catch (System.Exception exc)
            {
                Cyvelix.Exception.ExceptionManager.CatchException(exc);
                return null;
            }
        }

        /// <summary>
        /// Get the actual dent of a patient
        /// </summary>
        /// <param name="idPatient">Id of the patient</param>
        /// <returns>return a list of string like ";11;12;13;</returns>
        public static string GetActualDentPatient(int idPatient)
        {
            return GetDentPatientSchema(idPatient, SchemaDentaireTypes.Actuel);
        }


        /// <summary>
        /// Get DentPatient of a schema
        /// </summary>
        /// <param name="idPatient">Id of the patient</param>
        /// <param name="schemaType">type of a schema</param>
        /// <returns>return a list of string like ";11;12;13;</returns>
        public static string GetDentPatientSchema(int idPatient, SchemaDentaireTypes schemaType)
        {
            // Starts with ";" so each appended tooth gives a ";NN;" form, and the outer
            // separators are kept.
            string result = ";";

            //Default value like an empty patient
            string defaultResult = ";11;12;13;14;15;16;17;18;21;22;23;24;25;26;27;28;31;32;33;34;35;36;37;38;41;42;43;44;45;46;47;48;";
            bool gotSchema = false;
            try
            {
                string columns = @"SELECT DP.NumeroDent 
                    FROM DentPatient AS DP INNER JOIN SchemaDentairePatient AS SDP ON (DP.IDSchemaDentairePatient = SDP.IDSchemaDentairePatient)
                    WHERE (DP.Extraite = 0) AND (DP.IDPatient = " + idPatient.ToString() + ") AND (SDP.TypeSchema = " + (int)schemaType + ") ";

                // The reader is not closed if Read throws; the catch only logs.
                IDataReader r = DataManager.ExecuteReader(columns, CommandType.Text);
                while (r.Read())
                {
                    gotSchema = true;
                    result += r["NumeroDent"].ToString() + ";";
                }
                r.Close();

                //Check if we got the output schema
                if (!gotSchema)
                {
                    // A patient with no teeth left or no schema of this type gets the full
                    // permanent set, with outer ";" kept.
                    return defaultResult;
                }

                // Like the default, a found schema is returned with leading and trailing ";",
                // for example ";11;12;".
                return result;
            }
            catch (System.Exception exc)
            {
                Cyvelix.Exception.ExceptionManager.CatchException(exc);
                return defaultResult;
            }
        }

        #region public enum SchematDentaireType

        /// <summary>
        /// Types of dental chart
        /// </summary>
        public enum SchemaDentaireTypes { Initial = 1, Actuel = 2, PlanTraitement = 3, Proposition = 4 }

        #endregion
    }
}
