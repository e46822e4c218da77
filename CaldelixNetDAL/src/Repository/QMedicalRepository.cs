/*
 * Loads every medical questionnaire record belonging to one patient from the single
 * FILE_QMEDICAL_DAT Btrieve file. It walks key 1 in key order from the patient's first entry and
 * converts each match to QMedicalV3 through CaldelixHelper. The result is an empty list when the
 * patient has no records, and null when the file can't be opened or any exception occurs. Errors
 * are only logged, never thrown.
 */
using System;
using System.Collections.Generic;
using CaldelixNetLib.Btrieve;
using CaldelixNetLib.Converter;
using CaldelixNetLib.Interop;
using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;

namespace CaldelixNetDAL.Repository
{
    public partial class QMedicalRepository:IGenericDataRepository<QMedicalV3>
    {
        /// <summary>
        /// Optional logger; all calls use ?., so null simply means nothing is logged.
        /// </summary>
        private readonly ILogManager _logger;

        internal QMedicalRepository(ILogManager logger = null)
        {
            _logger = logger;
        }

        public bool Add(QMedicalV3 item)
        {
            return Add(ref item);
        }

        public List<QMedicalV3> GetQmPatient(int idPatient)
        {
            return getQmPatient(idPatient);
        }

        private List<QMedicalV3> getQmPatient(int idPatient)
        {
            var listQms=new List<QMedicalV3>();
            try
            {
                CaldelixErrorEnum stat = 0;
                InteropBtrieve.caldelixQuestMed record = new InteropBtrieve.caldelixQuestMed();
                var caldelixFile = new CaldelixFileBase<InteropBtrieve.caldelixQuestMed>(CaldelixNetDALManager.FILE_QMEDICAL_DAT, _logger);
                // open input file
                short sReturn = (short)caldelixFile.Open(0);
                if (sReturn != BtrieveConstants.STATUS_CODE_NO_ERROR)
                {
                    _logger?.Error("Erreur Open file:" + CaldelixNetDALManager.FILE_QMEDICAL_DAT);
                    // Returns null rather than an empty list, so callers can tell an open failure
                    // apart from a patient with no records.
                    return null;
                }

                var datePrev = 0;
                // Key 1 is searched with (idPatient, datePrev). With datePrev at 0, GetGreater
                // lands on the first record strictly after (idPatient, 0).
                stat=caldelixFile.Index(CaldelixOperationEnum.GetGreater, 1, ref record, idPatient, datePrev);
                if (stat == CaldelixErrorEnum.NoError)
                {
                    do
                    {
                        if (stat == CaldelixErrorEnum.NoError)
                        {
                            // The client check is needed because the search can land on the next
                            // patient. For example, with no records for patient 12, it reaches
                            // patient 13's first record, nothing is added, and the loop condition
                            // ends the walk.
                            if (record.client == idPatient)
                            {
                                var qm = CaldelixHelper.ConversionCaldelixToNet<InteropBtrieve.caldelixQuestMed, QMedicalV3>(record);
                                listQms.Add(qm);
                                datePrev = record.date;
                            }
                        }
                        // GetNext moves on in key-1 order from the current position. The loop
                        // stops at the first failed read or the first record of another patient.
                        stat = caldelixFile.Index(CaldelixOperationEnum.GetNext, 1, ref record, idPatient, datePrev);
                    } while (stat == CaldelixErrorEnum.NoError && record.client == idPatient);
                }

                caldelixFile.Close();
                return listQms;
            }
            catch (Exception e)
            {
                _logger?.Error("Erreur sur getQmPatient", e);
                return null;
            }
        }
    }
}
