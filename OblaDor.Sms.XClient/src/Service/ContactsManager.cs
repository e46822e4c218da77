/*
 * Serves contact rows from a static in-memory table of public contacts, loaded through DataAccess
 * when the class is first used and reloaded by Refresh. GetContacts returns a sorted DataView of
 * that table filtered by a name or phone prefix and, unless ShowDeleted is set, by the deleted
 * flag. DataRowToContact turns one row of such a view into a Contact. If the first load fails the
 * error is only logged and the table stays null, so GetContacts returns null until a Refresh
 * succeeds.
 */
using CalbeVo.Diagnostic;
using PeltaTro.Sms;
using OblaDor.Sms.Framework;
using System;
using System.Collections.Generic;
using System.Data;

namespace OblaDor.Sms.XClient.Service
{
    public static class ContactsManager
    {
        /// <summary>
        /// Catching here keeps a database failure from breaking the type, since an exception
        /// escaping a static constructor makes every later use of the class throw.
        /// </summary>
        static ContactsManager()
        {
            try
            {
                LoadPublicDataSet();
            }
            catch (Exception ex)
            {
                SmsLogManager.Log.Error("Echec du chargement initial des contacts publics", ex);
            }
            ShowDeleted = false;
        }

        /// <summary>
        /// Throws on failure, leaving PublicContacts null.
        /// </summary>
        public static void Refresh()
        {
            LoadPublicDataSet();
        }

        /// <summary>
        /// Read each time a filter is built, so a change applies from the next GetContacts call.
        /// </summary>
        public static bool ShowDeleted { get; set; }

        private static dsSMS.tbClientsDataTable _publicClientsTable;
        private static dsSMS.tbClientsDataTable _privateClientsTable;

        private static dsSMS.tbClientsDataTable PublicContacts { get => _publicClientsTable; set => _publicClientsTable = value; }
        private static dsSMS.tbClientsDataTable PrivateContacts { get => _privateClientsTable; set => _privateClientsTable = value; }

        /// <summary>
        /// Yields only PATIENT, whatever the sender id.
        /// </summary>
        public static IEnumerable<EContactGroup> GetAvailableGroups(int idSender)
        {
            yield return EContactGroup.PATIENT;
        }

        /// <summary>
        /// Same load as the public one but for one sender; on failure PrivateContacts is cleared
        /// before throwing.
        /// </summary>
        private static void LoadPrivateDataSet(int idSender)
        {
            string dbMessage = "";
            dsSMS.tbClientsDataTable dt;
            if (!DataAccess.GetContactsByPraticien(idSender, out dt, out dbMessage))
            {
                PrivateContacts = null;
                throw new Exception("Echec de la lecture des contacts privés de l'émetteur (idjulie) " + idSender + ". Erreur : " + dbMessage);
            }

            PrivateContacts = dt;
            SmsLogManager.Log.Info("Lecture des contacts privés de l'émetteur (idjulie) " + idSender + " réussie");
        }

        private static void LoadPublicDataSet()
        {
            string dbMessage = "";
            dsSMS.tbClientsDataTable dt;
            // Public contacts are read with sender id -1.
            if (!DataAccess.GetContactsByPraticien(-1, out dt, out dbMessage))
            {
                PublicContacts = null;
                throw new Exception("Echec de la lecture des contacts publics. Erreur : " + dbMessage);
            }
            PublicContacts = dt;
            SmsLogManager.Log.Info("Lecture des contacts publics réussie");
        }

        /// <summary>
        /// Builds a DataView RowFilter expression; quotes in the text are doubled so it stays
        /// inside the LIKE literal. With "Du" and ShowDeleted false: ( nom LIKE 'Du%' OR Prénom
        /// LIKE 'Du%' OR Téléphone LIKE 'Du%'  ) AND ( Supprimé = 0 ). A blank filter gives only
        /// Supprimé = 0, or an empty string when ShowDeleted is set; a null filter throws.
        /// </summary>
        private static string BuildQueryFromFilter(string sourceInfoFilter)
        {
            Filter filters = new Filter()
            {
                Receiver = new ReceiverFilter(new List<string>() { "nom", "Prénom", "Téléphone" }, "OR")
            };
            filters.Receiver.ReceiverKeyString = sourceInfoFilter.Replace("'", "''");
            string q = "";

            if (filters.Receiver != null)
                if (!string.IsNullOrWhiteSpace(filters.Receiver.ReceiverKeyString))
                    if (filters.Receiver.FieldNames != null)
                        if (filters.Receiver.FieldNames.Count > 0)
                            if (filters.Receiver.Condition == "OR" || filters.Receiver.Condition == "AND")
                            {
                                q += "( ";
                                foreach (var t in filters.Receiver.FieldNames)
                                    q += t + " LIKE '" + filters.Receiver.ReceiverKeyString + "%' " + filters.Receiver.Condition + " ";
                                // Cuts the last condition word and its following space, keeping
                                // the space before the closing bracket.
                                q = q.Substring(0, q.Length - filters.Receiver.Condition.Length - 1) + " )";
                            }
            if (!ShowDeleted)
            {
                string supprFilter = "Supprimé = 0";
                if (q == "")
                    q += supprFilter;
                else
                    q += " AND ( " + supprFilter + " )";
            }
            return q;

        }

        /// <summary>
        /// Without cloneView, Sort and RowFilter are set on the shared table's DefaultView, so
        /// every caller gets the same view and a later call changes it; cloneView copies the table
        /// so the returned view stands alone. Other groups, a missing table or a failing filter
        /// give null.
        /// </summary>
        public static DataView GetContacts(EContactGroup group, string filter, bool cloneView = false)
        {
            if (group == EContactGroup.PATIENT && PublicContacts != null)
            {
                try
                {
                    var source = PublicContacts;
                    if (cloneView)
                        source = source.Copy() as dsSMS.tbClientsDataTable;

                    var refView = source.DefaultView;
                    refView.Sort = "Nom ASC";
                    refView.RowFilter = BuildQueryFromFilter(filter);
                    return refView;
                }
                catch (Exception ex)
                {
                    SmsLogManager.Log.Error("Echec du filtrage des contacts", ex);
                    return null;
                }
            }
            return null;
        }

        public static void GetPrivateContacts(int idSender)
        {
        }

        /// <summary>
        /// Null columns become -1 for ids, empty text, and 24 hours for the reminder delay.
        /// IdClient is unboxed as long before narrowing to int; a column of another type, or a
        /// missing one, is logged and yields null.
        /// </summary>
        public static Contact DataRowToContact(DataRow r)
        {
            try
            {
                return new Contact(new PeltaTro.Sms.Receiver()
                {
                    Id = r["IdClient"] != DBNull.Value ? (int)(long)r["IdClient"] : -1,
                    IdCyvelix = r["IdClientCyvelix"] != DBNull.Value ? (int)r["IdClientCyvelix"] : -1,
                    Name = r["Nom"] != DBNull.Value ? r["Nom"].ToString() : "",
                    FirstName = r["Prénom"] != DBNull.Value ? r["Prénom"].ToString() : "",
                    Civility = r["Civilité"] != DBNull.Value ? r["Civilité"].ToString() : "",
                    Email = r["Email"] != DBNull.Value ? r["Email"].ToString() : "",
                    PhoneNumber = r["Téléphone"] != DBNull.Value ? r["Téléphone"].ToString() : "",
                    ReminderDelay_hour = r["DélaisRappel"] != DBNull.Value ? (int)r["DélaisRappel"] : 24
                });
            }
            catch (Exception ex)
            {
                SmsLogManager.Log.Error("Le parse d'une ligne en Contact a échoué", ex);
                return null;
            }
        }
    }

    /// <summary>
    /// Plain holder pairing a group with its contacts.
    /// </summary>
    public class ContactGroup
    {
        private EContactGroup _group;
        private List<Contact> _contacts;

        public EContactGroup Group { get => _group; set => _group = value; }
        public List<Contact> Contacts { get => _contacts; set => _contacts = value; }
    }
}
