/*
 * Reads and deletes patient records in the Clieindx.dat Btrieve file through the generic Caldelix
 * service base. RemoveById deletes a record by its key 0 value, but only after checking that the
 * record exists. GetAllByNameOrFirstName pages through key 1 for surname matches, then fills the
 * rest of the page from key 2 with first-name matches. GetAll pages through key 0 in id order.
 * Each method opens its own file handle and closes it in a finally block, so no file position
 * carries over from one call to the next.
 */
using CaldelixNetDAL.Services.Abstract;
using CaldelixNetLib.Btrieve;
using CaldelixNetLib.Interop;
using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ConstrainedExecution;
using static CaldelixNetLib.Interop.InteropBtrieve;

namespace CaldelixNetDAL.Services
{
    public class Client3Service : CaldelixGenericService<Client3V3>, IClient3Service
    {
        /// <summary>
        /// RemoveById uses this struct type through reflection to build its typed Index call.
        /// </summary>
        public override Type BtrieveStructType => typeof(caldelixClients3Data);

        public override string BtrieveFileName => "Clieindx.dat";

        public Client3Service(IBtrieveService caldelixService, ILogManager logger) : base(caldelixService, logger) { }

        #region METHODE PERSO 
        /// <summary>
        /// Deletes the record whose key 0 value equals id. Returns true only when both the lookup
        /// and the delete succeed; false covers a missing record as well as any error, which is
        /// logged. The file is closed in every case.
        /// </summary>
        public bool RemoveById(uint id)
        {
            ICaldelixFileBase file = null;
            try
            {
                file = CreateOpenCaldelixFile(0);
                // Index is called by reflection: CaldelixFileBase<T> is closed over
                // BtrieveStructType, and the overload taking (operation, key number, ref T,
                // object[]) is invoked. The null in the ref slot reaches Index as the struct's
                // default value, and the id travels in the key array.
                var oReturn = (CaldelixErrorEnum)typeof(CaldelixFileBase<>).MakeGenericType(BtrieveStructType).GetMethod("Index", new[] { typeof(CaldelixOperationEnum), typeof(int), BtrieveStructType.MakeByRefType(), typeof(object[]) })
                    .Invoke(file, new object[] { CaldelixOperationEnum.GetEqual, 0, null, new object[] { id } });
                // Delete runs only after GetEqual has found the id, so a missing record returns
                // false without any delete attempt.
                if (oReturn == CaldelixErrorEnum.Success)
                {
                    oReturn = (CaldelixErrorEnum)typeof(CaldelixFileBase<>).MakeGenericType(BtrieveStructType).GetMethod("Index", new[] { typeof(CaldelixOperationEnum), typeof(int), BtrieveStructType.MakeByRefType(), typeof(object[]) })
                       .Invoke(file, new object[] { CaldelixOperationEnum.Delete, 0, null, new object[] { id } });
                }
                return oReturn == CaldelixErrorEnum.Success;
            }
            catch (Exception ex)
            {
                _logger?.Error($"Client3Service.RemoveById {id} - Erreur innatendu.", ex);
                return false;
            }
            finally
            {
                file?.Close();
            }
        }

        /// <summary>
        /// Case-insensitive prefix search, first over surnames and then over first names, returned
        /// in pages. A startPatientId above 0 resumes after that patient's record, and a pageSize
        /// of 0 or below means no limit. Errors are logged, and the records gathered so far are
        /// returned.
        /// </summary>
        public List<Client3V3> GetAllByNameOrFirstName(string nameOrFirstName, int startPatientId = 0, int pageSize = 100)
        {
            if (nameOrFirstName != null)
            {
                nameOrFirstName = nameOrFirstName.Trim().ToUpper();
            }
            // Null or blank text returns an empty list without opening the file.
            if (string.IsNullOrWhiteSpace(nameOrFirstName))
            {
                return new List<Client3V3>();
            }

            List<Client3V3> lstPatients = new List<Client3V3>();
            ICaldelixFileBase file = null;
            try
            {
                file = CreateOpenCaldelixFile(0);
                Client3V3 patient = new Client3V3();
                if (startPatientId > 0)
                {
                    // Resuming: this positions on the start record by id on key 0, then, after the
                    // key-segment calls, reads the next record on key 1, so the start record is
                    // not returned again. If that id no longer exists, patient stays null and the
                    // surname phase adds nothing.
                    patient = CaldelixOperation(file, CaldelixOperationEnum.GetEqual, 0, patient, startPatientId);
                    if (patient != null)
                    {
                        CaldelixOperation(file, CaldelixOperationEnum.ClearAllKeySegment, 0, patient, startPatientId);
                        CaldelixOperation(file, CaldelixOperationEnum.SetKeySegment, 1, patient, nameOrFirstName);
                        patient = CaldelixOperation(file, CaldelixOperationEnum.GetNext, 1, patient, nameOrFirstName);
                    }
                }
                else
                {
                    // First page: the scan starts at the first key 1 entry at or above the
                    // upper-cased text.
                    patient = CaldelixOperation(file, CaldelixOperationEnum.GetGreaterOrEqual, 1, patient, nameOrFirstName.ToUpper());
                }

                // The loop stops at the first surname that no longer starts with the text, so
                // matches must sit next to each other in key 1 order. Nom is trimmed and
                // upper-cased before the test.
                while (patient != null && patient.Patient.Nom.ToUpper().Trim().StartsWith(nameOrFirstName) && (pageSize <= 0 || lstPatients.Count < pageSize))
                {
                    lstPatients.Add(patient);
                    patient = CaldelixOperation(file, CaldelixOperationEnum.GetNext, 1, patient, nameOrFirstName);
                }

                // Key 2 is read only when the surname phase left room. Example: with pageSize 100
                // and 60 surname matches, up to 40 first-name matches can still be added.
                if (pageSize <= 0 || lstPatients.Count < pageSize)
                {
                    if (startPatientId > 0)
                    {
                        // Same resume sequence as the surname phase, but on key 2, so the
                        // first-name scan continues after the start record.
                        patient = CaldelixOperation(file, CaldelixOperationEnum.GetEqual, 0, patient, startPatientId);
                        if (patient != null)
                        {
                            CaldelixOperation(file, CaldelixOperationEnum.ClearAllKeySegment, 0, patient, startPatientId);
                            CaldelixOperation(file, CaldelixOperationEnum.SetKeySegment, 2, patient, nameOrFirstName);
                            patient = CaldelixOperation(file, CaldelixOperationEnum.GetNext, 2, patient, nameOrFirstName);
                        }
                    }
                    else
                    {
                        patient = CaldelixOperation(file, CaldelixOperationEnum.GetGreaterOrEqual, 2, patient, nameOrFirstName);
                    }

                    // Same prefix stop rule as the surname loop, applied to the trimmed,
                    // upper-cased Prenom.
                    while (patient != null && patient.Patient.Prenom.ToUpper().Trim().StartsWith(nameOrFirstName) && (pageSize <= 0 || lstPatients.Count < pageSize))
                    {
                        lstPatients.Add(patient);
                        patient = CaldelixOperation(file, CaldelixOperationEnum.GetNext, 2, patient, nameOrFirstName);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger?.Error($"Client3Service.GetAllByNameOrFirstName {nameOrFirstName} - Erreur inattendue.", ex);
            }
            finally
            {
                file?.Close();
            }

            return lstPatients;
        }
        /// <summary>
        /// Récupérer les patients de la base de données.
        /// </summary>
        /// <param name="startPatientId">Id de patient à partir du quels récupérer les patients.(exclu)</param>
        /// <param name="pageSize">Taille de la liste retourné.(<=0 : sans limite)</param>
        /// <returns></returns>
        public List<Client3V3> GetAll(int startPatientId = 0, int pageSize = 100)
        {
            // Returns patients in key 0 order. The page is shorter than pageSize when the file
            // runs out, and after an error the records read before it are returned.
            List<Client3V3> lstPatients = new List<Client3V3>();
            ICaldelixFileBase file = null;
            try
            {
                file = CreateOpenCaldelixFile(0);
                Client3V3 patient = new Client3V3();
                if (startPatientId > 0)
                {
                    // Example: with ids 5, 7 and 9 and startPatientId 7, GetGreaterOrEqual lands
                    // on 7, which is then skipped, so a page of size 1 holds only 9. With
                    // startPatientId 6, the page starts at 7.
                    patient = CaldelixOperation(file, CaldelixOperationEnum.GetGreaterOrEqual, 0, patient, startPatientId);
                    if (patient != null && patient.Patient.Numero == startPatientId)
                    {
                        // The start id is skipped only if it still exists; otherwise the page
                        // starts from the next higher id.
                        patient = CaldelixOperation(file, CaldelixOperationEnum.GetNext, 0, patient, startPatientId);
                    }
                }
                else
                {
                    // With no start id, the key 0 scan starts at the first record at or above
                    // startPatientId, that is, from the beginning.
                    patient = CaldelixOperation(file, CaldelixOperationEnum.GetGreaterOrEqual, 0, patient, startPatientId);
                }
                while (patient != null && (pageSize <= 0 || lstPatients.Count < pageSize))
                {
                    lstPatients.Add(patient);
                    patient = CaldelixOperation(file, CaldelixOperationEnum.GetNext, 0, patient, startPatientId);
                }
                // On success the list is returned here; the return after the finally is reached
                // only after a caught error.
                return lstPatients;
            }
            catch (Exception ex)
            {
                _logger?.Error($"Client3Service.GetAll - Erreur inattendue.", ex);
            }
            finally
            {
                file?.Close();
            }

            return lstPatients;
        }
        #endregion 
    }
}
