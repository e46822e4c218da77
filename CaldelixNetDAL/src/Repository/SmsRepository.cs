/*
 * Reads a cabinet's SMS settings from its INI file and gives create, read, update and delete
 * access to the SMS-client records of a single Btrieve file. Each Btrieve method creates its own
 * file object and closes it in a finally block. That block checks a flag set only after a
 * successful open, so a failed open is never followed by Close. Reads use key 2, the appointment
 * day as a short date, or key 3, a composite of fiche, cabinet, day, hour and chair. Update and
 * delete scan key 2 for one day, compare each converted record with the given entity, and act on
 * the first match. The sequence methods are iterators: the file opens on the first MoveNext and
 * closes when enumeration ends or the enumerator is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using CaldelixNetLib;
using CaldelixNetLib.Btrieve;
using CaldelixNetLib.Converter;
using CaldelixNetLib.Interop;
using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;
using CalbeVo.File;

namespace CaldelixNetDAL.Repository
{
    /// <summary>
    /// An instance holds only the optional logger, and every method opens and closes its own file
    /// object, so calls share no open file state.
    /// </summary>
    public class SmsRepository
    {
        /// <summary>
        /// The logger of the other modules to use.
        /// </summary>
        private readonly ILogManager _logger = null;



        /// <summary> /!\ Use this constructor of this class only if a new transaction is necessary.</summary>
        internal SmsRepository(ILogManager logger = null)
        {
            _logger = logger;
        }



        public SmsV3 Get(int cabinet)
        {
            return getCabinet(cabinet);
        }



        public bool Update(int cabinet, SmsV3 item)
        {
            return updateCabinet(cabinet, item);
        }



        private SmsV3 getCabinet(int cabinet)
        {
            try
            {
                // Any exception from building the INI reader or extracting SmsV3 is swallowed and
                // null is returned, so callers cannot tell a missing file from one that failed to
                // extract.
                return new IniFile(CaldelixNetDALManager.FILE_CABINET_INI(cabinet)).Extract<SmsV3>();
            }
            catch
            {
                return null;
            }
        }



        private bool updateCabinet(int cabinet, SmsV3 item)
        {
            return false;
        }



        public IEnumerable<SmsClientV3> GetSmsClientByDay(DateTime day)
        {
            // The DateTime is turned into the short-date value that key 2 stores. The overload is
            // an iterator, so nothing is read until the result is enumerated.
            return GetSmsClientByDay(CaldelixHelper.GetDateCourteV3(day));
        }



        public IEnumerable<SmsClientV3> GetSmsClientByDay(UInt16 dateCourteV3From)
        {
            // This flag is set only after Open succeeds, so the finally block closes only a file
            // that was really opened.
            bool btrieveIsOpen = false;

            CaldelixErrorEnum successOpen = CaldelixErrorEnum.OP_OK;
            CaldelixFileBase<InteropBtrieve.caldelixSmsClient> caldelixSmsClient = new CaldelixFileBase<InteropBtrieve.caldelixSmsClient>(CaldelixNetDALManager.FILE_SMSCLIEN_DAT, _logger);
            try
            {
                // Ouverture du fichier
                short openFile = (short)caldelixSmsClient.Open();
                if (openFile != (short)CaldelixErrorEnum.OP_OK)
                {
                    throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)openFile, "Le fichier " + CaldelixNetDALManager.FILE_SMSCLIEN_DAT + " n'a pas pu être ouvert");
                }
                btrieveIsOpen = true;

                // Lecture du premier enregistrement
                InteropBtrieve.caldelixSmsClient dataSmsClient = new InteropBtrieve.caldelixSmsClient();
                // GetEqual on key 2 moves to the first record of that day. KeyValueNotFound means
                // the day has no records and gives an empty sequence instead of an exception.
                successOpen = caldelixSmsClient.Index(CaldelixOperationEnum.GetEqual, 2, ref dataSmsClient, dateCourteV3From);
                if (successOpen != CaldelixErrorEnum.KeyValueNotFound && successOpen != CaldelixErrorEnum.OP_OK)
                {
                    throw CaldelixNetDALManager.GetCaldelixNetException(successOpen, "La lecture de smsclient a échoué");
                }

                // Key 2 orders records by day, so the scan stops at the first record from a later
                // day. It also stops once GetNext returns any status other than OP_OK, such as the
                // end of the file.
                while(successOpen == CaldelixErrorEnum.OP_OK && dataSmsClient.JourRDV == dateCourteV3From)
                {
                    // The record is yielded while the file is still open. If the caller stops
                    // early or disposes the enumerator, the finally block still closes the file.
                    yield return CaldelixHelper.ConversionCaldelixToNet<InteropBtrieve.caldelixSmsClient, SmsClientV3>(dataSmsClient);

                    // Lecture du prochain enregistrement
                    successOpen = caldelixSmsClient.Index(CaldelixOperationEnum.GetNext, 2, ref dataSmsClient, dateCourteV3From);
                }
            }
            finally
            {
                // Fermeture du fichier
                if (caldelixSmsClient != null && btrieveIsOpen)
                {
                    caldelixSmsClient.Close();
                }
            }
        }



        public IEnumerable<SmsClientV3> GetSmsClientInPeriod(int[] practitionerPositions = null, DateTime? from = null, DateTime? to = null)
        {
            bool btrieveIsOpen = false;

            CaldelixErrorEnum successOpen = CaldelixErrorEnum.OP_OK;
            CaldelixFileBase<InteropBtrieve.caldelixSmsClient> caldelixSmsClient = new CaldelixFileBase<InteropBtrieve.caldelixSmsClient>(CaldelixNetDALManager.FILE_SMSCLIEN_DAT, _logger);
            try
            {
                // Ouverture du fichier
                short openFile = (short)caldelixSmsClient.Open();
                if (openFile != (short)CaldelixErrorEnum.OP_OK)
                {
                    throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)openFile, "Le fichier " + CaldelixNetDALManager.FILE_SMSCLIEN_DAT + " n'a pas pu être ouvert");
                }
                btrieveIsOpen = true;

                // A missing lower bound becomes 0, so GetGreaterOrEqual starts from the lowest key
                // value and the scan begins at the first day in the file.
                int dateCourteV3From = !from.HasValue ? 0 : CaldelixHelper.GetDateCourteV3(from.Value);

                // Lecture du premier enregistrement
                InteropBtrieve.caldelixSmsClient dataSmsClient = new InteropBtrieve.caldelixSmsClient();
                successOpen = caldelixSmsClient.Index(CaldelixOperationEnum.GetGreaterOrEqual, 2, ref dataSmsClient, dateCourteV3From);
                // EndOfFile is allowed here as well, because a start value past the last key hits
                // the end of the file. Both not-found statuses give an empty sequence.
                if (successOpen != CaldelixErrorEnum.KeyValueNotFound && successOpen != CaldelixErrorEnum.EndOfFile && successOpen != CaldelixErrorEnum.OP_OK)
                {
                    throw CaldelixNetDALManager.GetCaldelixNetException(successOpen, "La lecture de smsclient a échoué");
                }

                // The upper bound is inclusive and is converted again on each pass. For example,
                // with from and to giving short dates 100 and 102, the records of days 100, 101
                // and 102 are read, and the first record of day 103 ends the loop.
                while (successOpen == CaldelixErrorEnum.OP_OK && (!to.HasValue || dataSmsClient.JourRDV <= CaldelixHelper.GetDateCourteV3(to.Value)))
                {
                    // A null or empty array means every cabinet. Otherwise only records whose
                    // cabinet value is in the array are yielded, and skipped records still advance
                    // the cursor.
                    if (practitionerPositions == null || practitionerPositions.Count() <= 0 || practitionerPositions.Contains(dataSmsClient.cabinet))
                    {
                        yield return CaldelixHelper.ConversionCaldelixToNet<InteropBtrieve.caldelixSmsClient, SmsClientV3>(dataSmsClient);
                    }

                    // Lecture du prochain enregistrement
                    successOpen = caldelixSmsClient.Index(CaldelixOperationEnum.GetNext, 2, ref dataSmsClient, dateCourteV3From);
                }
            }
            finally
            {
                // Fermeture du fichier
                if (caldelixSmsClient != null && btrieveIsOpen)
                {
                    caldelixSmsClient.Close();
                }
            }
        }



        /// <summary>
        /// Looks up one record by an exact match on the composite key 3. The five arguments form
        /// the key value in the order passed to Index.
        /// </summary>
        public SmsClientV3 GetSmsClient(uint fiche, ushort cabinet, ushort jourRDV, ushort heureRDV, byte fauteuil)
        {
            bool btrieveIsOpen = false;

            CaldelixErrorEnum successOpen = CaldelixErrorEnum.OP_OK;
            CaldelixFileBase<InteropBtrieve.caldelixSmsClient> caldelixSmsClient = new CaldelixFileBase<InteropBtrieve.caldelixSmsClient>(CaldelixNetDALManager.FILE_SMSCLIEN_DAT, _logger);
            try
            {
                // Ouverture du fichier
                short openFile = (short)caldelixSmsClient.Open();
                if (openFile != (short)CaldelixErrorEnum.OP_OK)
                {
                    throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)openFile, "Le fichier " + CaldelixNetDALManager.FILE_SMSCLIEN_DAT + " n'a pas pu être ouvert");
                }
                btrieveIsOpen = true;

                // Lecture du premier enregistrement
                InteropBtrieve.caldelixSmsClient dataSmsClient = new InteropBtrieve.caldelixSmsClient();
                successOpen = caldelixSmsClient.Index(CaldelixOperationEnum.GetEqual, 3, ref dataSmsClient, fiche, cabinet, jourRDV, heureRDV, fauteuil);
                if (successOpen != CaldelixErrorEnum.KeyValueNotFound && successOpen != CaldelixErrorEnum.OP_OK)
                {
                    throw CaldelixNetDALManager.GetCaldelixNetException(successOpen, "La lecture de smsclient a échoué");
                }

                // A missing record gives null instead of an exception; any other failing status
                // has already thrown above.
                return successOpen == CaldelixErrorEnum.OP_OK ? CaldelixHelper.ConversionCaldelixToNet<InteropBtrieve.caldelixSmsClient, SmsClientV3>(dataSmsClient) : null;
            }
            finally
            {
                // Fermeture du fichier
                if (caldelixSmsClient != null && btrieveIsOpen)
                {
                    caldelixSmsClient.Close();
                }
            }
        }



        public void AddSmsClient(SmsClientV3 smsClient)
        {
            // Null input, a negative cabinet, or a chair number of zero or less is rejected before
            // the file is opened.
            if(smsClient == null || smsClient.cabinet < 0 || smsClient.FauteuilRDV <= 0)
            {
                throw new ArgumentException("SmsClient ne peut pas être null ou contenir des données incohérentes");
            }

            CaldelixErrorEnum successOpen = CaldelixErrorEnum.OP_OK;
            CaldelixFileBase<InteropBtrieve.caldelixSmsClient> caldelixSmsClient = new CaldelixFileBase<InteropBtrieve.caldelixSmsClient>(CaldelixNetDALManager.FILE_SMSCLIEN_DAT, _logger);
            bool btrieveIsOpen = false;
            try
            {
                short openFile = (short)caldelixSmsClient.Open();
                if(openFile != (short)CaldelixErrorEnum.OP_OK)
                {
                    throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)openFile, "Le fichier " + CaldelixNetDALManager.FILE_SMSCLIEN_DAT+" n'a pas pu être ouvert");
                }
                btrieveIsOpen = true;

                InteropBtrieve.caldelixSmsClient dataSmsClient = CaldelixHelper.ConversionNetToCaldelix<SmsClientV3, InteropBtrieve.caldelixSmsClient>(smsClient);
                // Insert is given the marshalled size of the interop struct as the record length.
                int dataSmsClientSize = Marshal.SizeOf(typeof(InteropBtrieve.caldelixSmsClient));

                successOpen = caldelixSmsClient.Index(CaldelixOperationEnum.Insert, 0, dataSmsClientSize, ref dataSmsClient);

                if (successOpen != CaldelixErrorEnum.OP_OK)
                {
                    string message = "Erreur de création d'un smsclient, ErrCaldelix = " + successOpen;
                    _logger?.Error(message);
                    throw CaldelixNetDALManager.GetCaldelixNetException(successOpen, message);
                }
            }
            finally
            {
                if (btrieveIsOpen)
                {
                    caldelixSmsClient.Close();
                }
            }
        }



        public void UpdateSmsClient(SmsClientV3 smsClientBefore, SmsClientV3 smsClientAfter)
        {
            // The first entity identifies the stored record and the second supplies its new
            // values, so neither may be null.
            if (smsClientBefore == null || smsClientAfter == null)
            {
                throw new ArgumentException("Les paramètres d'entrée ne peuvent pas être null");
            }

            if (smsClientAfter == null || smsClientAfter.cabinet < 0 || smsClientAfter.FauteuilRDV <= 0)
            {
                throw new ArgumentException("L'entité à mettre à jour est invalide");
            }

            CaldelixErrorEnum successOpen = CaldelixErrorEnum.OP_OK;
            CaldelixFileBase<InteropBtrieve.caldelixSmsClient> caldelixSmsClient = new CaldelixFileBase<InteropBtrieve.caldelixSmsClient>(CaldelixNetDALManager.FILE_SMSCLIEN_DAT, _logger);
            bool btrieveIsOpen = false;
            try
            {
                short openFile = (short)caldelixSmsClient.Open();
                if (openFile != (short)CaldelixErrorEnum.OP_OK)
                {
                    throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)openFile, "Le fichier " + CaldelixNetDALManager.FILE_SMSCLIEN_DAT + " n'a pas pu être ouvert");
                }
                btrieveIsOpen = true;

                InteropBtrieve.caldelixSmsClient dataSmsClient = new InteropBtrieve.caldelixSmsClient();
                // The search uses the day of the old entity, because the stored record still has
                // that day even when the new values change it.
                successOpen = caldelixSmsClient.Index(CaldelixOperationEnum.GetEqual, 2, ref dataSmsClient, smsClientBefore.JourRDV);
                if (successOpen != CaldelixErrorEnum.KeyValueNotFound && successOpen != CaldelixErrorEnum.OP_OK)
                {
                    throw CaldelixNetDALManager.GetCaldelixNetException(successOpen, "La lecture de smsclient a échoué");
                }

                // When the day has no records, the method returns without changing anything and
                // without an error. The same happens when no record of that day matches.
                if (successOpen != CaldelixErrorEnum.KeyValueNotFound)
                {
                    bool isSameEntity;
                    while (successOpen == CaldelixErrorEnum.OP_OK && dataSmsClient.JourRDV == smsClientBefore.JourRDV)
                    {
                        // A record is replaced only when its converted form compares equal under
                        // == to smsClientBefore. What counts as equal depends on how SmsClientV3
                        // defines that operator.
                        isSameEntity = CaldelixHelper.ConversionCaldelixToNet<InteropBtrieve.caldelixSmsClient, SmsClientV3>(dataSmsClient) == smsClientBefore;
                        if (isSameEntity)
                        {
                            // The struct buffer is overwritten with the new values. The Update
                            // that follows acts on the record positioned by the last successful
                            // get, which is the matching record.
                            dataSmsClient = CaldelixHelper.ConversionNetToCaldelix<SmsClientV3, InteropBtrieve.caldelixSmsClient>(smsClientAfter);

                            // Mise à jour
                            successOpen = caldelixSmsClient.Index(CaldelixOperationEnum.Update, ref dataSmsClient);
                            // A failing update throws without logging, unlike the insert path. The
                            // finally block still closes the file.
                            if (successOpen != CaldelixErrorEnum.OP_OK)
                            {
                                string message = "Erreur de mise à jour d'un smsclient, ErrCaldelix = " + successOpen;
                                throw CaldelixNetDALManager.GetCaldelixNetException(successOpen, message);
                            }
                            // Only the first matching record of the day is updated. Later records
                            // of that day with equal content are left as they are.
                            break;
                        }

                        // on boucle pendant que la date de RDV reste la même
                        successOpen = caldelixSmsClient.Index(CaldelixOperationEnum.GetNext, 2, ref dataSmsClient, smsClientBefore.JourRDV);
                    }
                }
            }
            finally
            {
                if (btrieveIsOpen)
                {
                    caldelixSmsClient.Close();
                }
            }
        }



        /// <summary>
        /// Deletes the first record whose day is the entity's appointment day and whose converted
        /// form compares equal under == to the entity. If there is no such record, the method
        /// returns without an error.
        /// </summary>
        public void DeleteSmsClient(SmsClientV3 smsClient)
        {
            if (smsClient == null)
            {
                throw new ArgumentException("SmsClient ne peut pas être null");
            }

            CaldelixErrorEnum successOpen = CaldelixErrorEnum.OP_OK;
            CaldelixFileBase<InteropBtrieve.caldelixSmsClient> caldelixSmsClient = new CaldelixFileBase<InteropBtrieve.caldelixSmsClient>(CaldelixNetDALManager.FILE_SMSCLIEN_DAT, _logger);
            bool btrieveIsOpen = false;
            try
            {
                short openFile = (short)caldelixSmsClient.Open();
                if (openFile != (short)CaldelixErrorEnum.OP_OK)
                {
                    throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)openFile, "Le fichier " + CaldelixNetDALManager.FILE_SMSCLIEN_DAT + " n'a pas pu être ouvert");
                }
                btrieveIsOpen = true;

                InteropBtrieve.caldelixSmsClient dataSmsClient = new InteropBtrieve.caldelixSmsClient();
                successOpen = caldelixSmsClient.Index(CaldelixOperationEnum.GetEqual, 2, ref dataSmsClient, smsClient.JourRDV);
                if (successOpen != CaldelixErrorEnum.KeyValueNotFound && successOpen != CaldelixErrorEnum.OP_OK)
                {
                    throw CaldelixNetDALManager.GetCaldelixNetException(successOpen, "La lecture de smsclient a échoué");
                }

                if (successOpen != CaldelixErrorEnum.KeyValueNotFound)
                {
                    bool trouve;
                    while (successOpen == CaldelixErrorEnum.OP_OK && dataSmsClient.JourRDV == smsClient.JourRDV)
                    {
                        trouve = CaldelixHelper.ConversionCaldelixToNet<InteropBtrieve.caldelixSmsClient, SmsClientV3>(dataSmsClient) == smsClient;
                        if (trouve)
                        {
                            // Supression
                            successOpen = caldelixSmsClient.Index(CaldelixOperationEnum.Delete, ref dataSmsClient);
                            // Delete acts on the record found by the last get. A failure throws,
                            // and the finally block still closes the file.
                            if (successOpen != CaldelixErrorEnum.OP_OK)
                            {
                                string message = "Erreur de suppression d'un smsclient, ErrCaldelix = " + successOpen;
                                throw CaldelixNetDALManager.GetCaldelixNetException(successOpen, message);
                            }
                            // The loop stops after one deletion, so at most one record is removed
                            // per call.
                            break;
                        }

                        // on boucle pendant que la date de RDV reste la même
                        successOpen = caldelixSmsClient.Index(CaldelixOperationEnum.GetNext, 2, ref dataSmsClient, smsClient.JourRDV);
                    }
                }
            }
            finally
            {
                if (btrieveIsOpen)
                {
                    // The file is closed only after a successful open, whether the method returns
                    // normally or throws.
                    caldelixSmsClient.Close();
                }
            }
        }
    }
}
