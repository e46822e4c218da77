/*
 * Reads, pages, searches, deletes and bulk-updates client records in clients.dat. Each method
 * opens its own file handle and closes it in a finally block. Key 0 is read by client id, and key
 * 1 by a surname padded to 20 characters. Two iterator methods defer opening the file until
 * enumeration. GetAllNativFromIdsInInterval and Update work on raw caldelixClientsData structs
 * through a typed CaldelixFileBase instead of the entity mapping. Error handling differs by
 * method: some return null, false or 0, some return partial lists, and some let exceptions reach
 * the caller.
 */
using CaldelixNetDAL.Services.Abstract;
using CaldelixNetLib.Btrieve;
using CaldelixNetLib.Interop;
using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;
using System;
using System.Collections.Generic;
using System.Linq;
using static CaldelixNetLib.Interop.InteropBtrieve;

namespace CaldelixNetDAL.Services
{
    public class ClientService : CaldelixGenericService<ClientV3>, IClientService
    {
        public override Type BtrieveStructType => typeof(caldelixClientsData);

        public override string BtrieveFileName => "clients.dat";

        public ClientService(IBtrieveService caldelixService, ILogManager logger) : base(caldelixService, logger) { }

        #region METHODE PERSO

        /// <summary>
        /// Récupérer une page de clients.
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public IEnumerable<ClientV3> GetAllRecords(int pageIndex = 0, int pageSize = 200)
        {
            // Iterator: nothing runs and the file is not opened until the caller enumerates. The
            // finally closes the file when enumeration ends or the enumerator is disposed early.
            // C# forbids yield return inside a try that has a catch, so open and read errors reach
            // the caller during enumeration. lstPatients only counts yielded records to end the
            // page.
            ICaldelixFileBase file = null;
            try
            {
                file = CreateOpenCaldelixFile();
                List<ClientV3> lstPatients = new List<ClientV3>();
                // Clamps so a zero or negative size still yields one record and the skip count is
                // never negative.
                pageSize = Math.Max(1, pageSize);
                pageIndex = Math.Max(0, pageIndex);
                var client = new ClientV3();
                // Paging works by walking the file: GetFirst on key 0, then pageIndex * pageSize
                // GetNext calls. For pageIndex 2 and pageSize 200, that is 400 skips, so the first
                // yielded record is the 401st. The cost grows with the page index.
                client = CaldelixOperation(file, CaldelixOperationEnum.GetFirst, 0, client, pageIndex * pageSize);
                // If the file runs out during skipping, client becomes null and nothing is
                // yielded.
                for (int skip = pageIndex * pageSize; client != null && skip > 0; skip--)
                    client = CaldelixOperation(file, CaldelixOperationEnum.GetNext, 0, client, pageIndex * pageSize);
                while (client != null && lstPatients.Count < pageSize)
                {
                    lstPatients.Add(client);
                    yield return client;
                    client = CaldelixOperation(file, CaldelixOperationEnum.GetNext, 0, client, pageIndex * pageSize);
                }
            }
            finally
            {
                file?.Close();
            }
        }
        /// <summary>
        /// Récupérer le 1er client.
        /// </summary>
        /// <returns></returns>
        public ClientV3 GetFirstClient()
        {
            ICaldelixFileBase file = null;
            try
            {
                file = CreateOpenCaldelixFile();
                var client = new ClientV3();
                // Returns the first record in key 1 order. Null means nothing was read or an error
                // was logged.
                return CaldelixOperation(file, CaldelixOperationEnum.GetFirst, 1, null, "");
            }
            catch (Exception ex)
            {
                _logger?.Error($"{nameof(ClientService)}.GetFirstClient - Erreur innatendu.", ex);
                return null;
            }
            finally
            {
                file?.Close();
            }
        }

        public ClientV3 GetLastClient()
        {
            ICaldelixFileBase file = null;
            try
            {
                file = CreateOpenCaldelixFile();
                var client = new ClientV3();
                // Same as GetFirstClient, but returns the last record in key 1 order.
                return CaldelixOperation(file, CaldelixOperationEnum.GetLast, 1, null, "");
            }
            catch (Exception ex)
            {
                _logger?.Error($"{nameof(ClientService)}.GetLastClient - Erreur innatendu.", ex);
                return null;
            }
            finally
            {
                file?.Close();
            }
        }
        /// <summary>
        /// Récupére le client suivant celui transmis en paramétre.
        /// </summary>
        /// <param name="client"></param>
        /// <returns></returns>
        public ClientV3 GetNextClient(ClientV3 client)
        {
            // Steps one record forward in surname (key 1) order from the given client. It first
            // positions on the client's own record by id on key 0, then, after the key-segment
            // calls, reads the next record on key 1. The positioning results are not checked. A
            // null client or EtatCivil throws inside the try, which logs the error and returns
            // null.
            ICaldelixFileBase file = null;
            try
            {
                file = CreateOpenCaldelixFile();
                // Key 1 is searched with names padded to 20 characters: "DUPONT" becomes "DUPONT"
                // followed by 14 spaces. PadRight leaves a longer name unchanged.
                string nom = client.EtatCivil.Nom.PadRight(20, ' ');
                CaldelixOperation(file, CaldelixOperationEnum.GetEqual, 0, client, client.EtatCivil.Numero);
                CaldelixOperation(file, CaldelixOperationEnum.ClearAllKeySegment, 0, client, client.EtatCivil.Numero);
                CaldelixOperation(file, CaldelixOperationEnum.SetKeySegment, 1, client, nom);
                return CaldelixOperation(file, CaldelixOperationEnum.GetNext, 1, client, nom);
            }
            catch (Exception ex)
            {
                _logger?.Error($"{nameof(ClientService)}.GetNextClient - Erreur innatendu.", ex);
                return null;
            }
            finally
            {
                file?.Close();
            }
        }
        /// <summary>
        /// Récupére le client précedent celui transmis en paramétre.
        /// </summary>
        /// <param name="client"></param>
        /// <returns></returns>
        public ClientV3 GetPrevClient(ClientV3 client)
        {
            // Same positioning sequence as GetNextClient, but the final read steps backward on key
            // 1.
            ICaldelixFileBase file = null;
            try
            {
                file = CreateOpenCaldelixFile();
                string nom = client.EtatCivil.Nom.PadRight(20, ' ');
                CaldelixOperation(file, CaldelixOperationEnum.GetEqual, 0, client, client.EtatCivil.Numero);
                CaldelixOperation(file, CaldelixOperationEnum.ClearAllKeySegment, 0, client, client.EtatCivil.Numero);
                CaldelixOperation(file, CaldelixOperationEnum.SetKeySegment, 1, client, nom);
                return CaldelixOperation(file, CaldelixOperationEnum.GetPrevious, 1, client, nom);
            }
            catch (Exception ex)
            {
                _logger?.Error($"{nameof(ClientService)}.GetPrevClient - Erreur innatendu.", ex);
                return null;
            }
            finally
            {
                file?.Close();
            }
        }
        /// <summary>
        /// Récupérer les clients ayant ces Ids.
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public IEnumerable<ClientV3> GetAllByIds(params uint[] ids)
        {
            // Iterator that looks up each id on key 0 in the order given, opening the file on
            // first enumeration and closing it when enumeration ends. Ids with no matching record
            // are skipped, and an id given twice yields its record twice. An empty array opens and
            // closes the file without yielding anything.
            ICaldelixFileBase file = null;
            try
            {
                file = CreateOpenCaldelixFile();
                var client = new ClientV3();

                foreach (var id in ids)
                {
                    client = CaldelixOperation(file, CaldelixOperationEnum.GetEqual, 0, client, id);
                    // The id comparison keeps out any record whose id differs from the one
                    // requested.
                    if (client != null && client.EtatCivil.Numero == id)
                    {
                        yield return client;
                    }
                }
            }
            finally
            {
                file?.Close();
            }
        }
        /// <summary>
        /// Récupérer les clients dont l'id >= fromId  et id <= toId
        /// </summary>
        /// <param name="fromId"></param>
        /// <param name="toId"></param>
        /// <returns></returns>
        public List<ClientV3> GetAllFromIdsInInterval(uint fromId, uint toId)
        {
            // Collects the records whose key 0 id lies between fromId and toId inclusive, in id
            // order. For ids 3, 5 and 8 with fromId 4 and toId 7, GetGreaterOrEqual lands on 5,
            // which is added, and the loop stops at 8. There is no catch, so errors reach the
            // caller once the file is closed.
            ICaldelixFileBase file = null;
            List<ClientV3> lstClients = new List<ClientV3>();
            try
            {
                file = CreateOpenCaldelixFile();
                var client = new ClientV3();
                client = CaldelixOperation(file, CaldelixOperationEnum.GetGreaterOrEqual, 0, client, fromId);

                // If fromId is greater than toId, or the first id at or above fromId is already
                // past toId, an empty list is returned.
                if (client != null && client.EtatCivil.Numero >= fromId && client.EtatCivil.Numero <= toId)
                {
                    while (client != null && client.EtatCivil.Numero <= toId)
                    {
                        lstClients.Add(client);
                        client = CaldelixOperation(file, CaldelixOperationEnum.GetNext, 0, client, fromId);
                    }
                }
                return lstClients;
            }
            finally
            {
                file?.Close();
            }
        }
        /// <summary>
        /// Récupérer les enregistrements clients à partir de l'id (exclu), par page.
        /// </summary>
        /// <param name="startFromId"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public List<caldelixClientsData> GetAllNativFromIdsInInterval(int startFromId, int pageSize)
        {
            // Pages raw caldelixClientsData structs on key 0, skipping the entity mapping by
            // opening a typed CaldelixFileBase directly. It returns null when the open fails or an
            // exception is thrown, and otherwise a list that may be empty, so callers must tell
            // these two results apart.
            List<caldelixClientsData> lstClients = new List<caldelixClientsData>();
            CaldelixFileBase<caldelixClientsData> file = null;
            bool isOpenFile = false;

            try
            {
                caldelixClientsData record = new caldelixClientsData();
                file = new CaldelixFileBase<caldelixClientsData>(CaldelixNetDALManager.FILE_CLIENTS_DAT, _logger);
                short errcode = (short)file.Open();
                if (errcode != 0)
                {
                    _logger?.Error($"Erreur Open file:{CaldelixNetDALManager.FILE_CLIENTS_DAT}. Code {errcode}");
                    // Returning here skips the Close call, because isOpenFile is still false.
                    return null;
                }
                isOpenFile = true;
                CaldelixErrorEnum ret;
                if (startFromId > 0)//Le client qui a cette id ne fait pas partie des patients récupérés.
                {
                    ret = file.Index(CaldelixOperationEnum.GetGreaterOrEqual, 0, ref record, startFromId);
                    // Skips the start record only if it really exists; otherwise the read stays on
                    // the record GetGreaterOrEqual returned.
                    if (record.etCiv.numero == startFromId)
                        ret = file.Index(CaldelixOperationEnum.GetNext, 0, ref record, startFromId);
                }
                else
                {
                    ret = file.Index(CaldelixOperationEnum.GetGreaterOrEqual, 0, ref record, startFromId);
                }

                // The loop ends on any non-success status and also on a record whose id is 0.
                while (ret == CaldelixErrorEnum.Success && record.etCiv.numero > 0)
                {
                    lstClients.Add(record);
                    ret = file.Index(CaldelixOperationEnum.GetNext, 0, ref record, startFromId);

                    // The size check runs after the next read. A pageSize of 0 or below means no
                    // limit; with pageSize 2, the loop stops as soon as the second record is
                    // added.
                    if (pageSize > 0 && lstClients.Count >= pageSize)
                        break;
                }
                return lstClients;
            }
            catch (Exception ex)
            {
                _logger?.Error("Erreur sur GetAllNativFromIdsInInterval", ex);
                return null;
            }
            finally
            {
                if (isOpenFile)
                    file.Close();
            }
        }
        /// <summary>
        /// Méthode de recherche sur le champ Nom.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public List<ClientV3> GetSearchPatientsFromName(string name)
        {
            // Null, blank, or shorter than three characters returns null rather than an empty
            // list. An error partway through returns the matches gathered so far.
            if (string.IsNullOrWhiteSpace(name) || name.Length < 3)
                return null;

            List<ClientV3> lstPatients = new List<ClientV3>();
            ICaldelixFileBase file = null;
            try
            {
                file = CreateOpenCaldelixFile();
                var patient = new ClientV3();

                // The search key is upper-cased and padded to 20 characters, as in GetNextClient:
                // "dup" becomes "DUP" plus 17 spaces. The stop test compares against the unpadded
                // upper-cased name, which is not trimmed, so the scan ends at the first surname
                // that no longer starts with it.
                var paddedName = name.ToUpper().PadRight(20, ' ');
                patient = CaldelixOperation(file, CaldelixOperationEnum.GetGreaterOrEqual, 1, patient, paddedName);
                while (patient != null && patient.EtatCivil.Nom.StartsWith(name.ToUpper()))
                {
                    lstPatients.Add(patient);
                    patient = CaldelixOperation(file, CaldelixOperationEnum.GetNext, 1, patient, paddedName);
                }
                return lstPatients;
            }
            catch (Exception ex)
            {
                _logger?.Error("ClientService.GetSearchPatientsFromName " + name + " - Erreur innatendu.", ex);
                return lstPatients;
            }
            finally
            {
                file?.Close();
            }
        }
        /// <summary>
        /// Récupérer l'id du dernier client.
        /// </summary>
        /// <returns></returns>
        public uint GetLastClientId()
        {
            ICaldelixFileBase file = null;
            try
            {
                file = CreateOpenCaldelixFile();
                ClientV3 lastClient = new ClientV3();
                // Reads the last record on key 0 and returns its id. The result is 0 both when no
                // record is read and after a logged error.
                lastClient = CaldelixOperation(file, CaldelixOperationEnum.GetLast, 0, null, 0u);
                return lastClient == null ? 0 : lastClient.EtatCivil.Numero;
            }
            catch (Exception ex)
            {
                _logger?.Error($"{nameof(ClientService)}.GetLastClientId - Erreur innatendu.", ex);
                return 0;
            }
            finally
            {
                file?.Close();
            }
        }
        #endregion

        /// <summary>
        /// Finds the record with this id on key 0 and deletes it only when found; false covers both
        /// a missing record and any logged error. Index is reached by reflection over
        /// CaldelixFileBase&lt;T&gt; closed on BtrieveStructType, because the file is typed only as
        /// ICaldelixFileBase. The null record reaches the by-ref parameter as the struct's default.
        /// </summary>
        public bool RemoveById(uint id)
        {
            ICaldelixFileBase file = null;
            try
            {
                file = CreateOpenCaldelixFile();
                var oReturn = (CaldelixErrorEnum)typeof(CaldelixFileBase<>).MakeGenericType(BtrieveStructType).GetMethod("Index", new[] { typeof(CaldelixOperationEnum), typeof(int), BtrieveStructType.MakeByRefType(), typeof(object[]) })
                    .Invoke(file, new object[] { CaldelixOperationEnum.GetEqual, 0, null, new object[] { id } });
                if (oReturn == CaldelixErrorEnum.Success)
                {
                    oReturn = (CaldelixErrorEnum)typeof(CaldelixFileBase<>).MakeGenericType(BtrieveStructType).GetMethod("Index", new[] { typeof(CaldelixOperationEnum), typeof(int), BtrieveStructType.MakeByRefType(), typeof(object[]) })
                       .Invoke(file, new object[] { CaldelixOperationEnum.Delete, 0, null, new object[] { id } });
                }
                return oReturn == CaldelixErrorEnum.Success;
            }
            catch (Exception ex)
            {
                _logger?.Error($"{nameof(ClientService)}.RemoveById {id} - Erreur innatendu.", ex);
                return false;
            }
            finally
            {
                file?.Close();
            }
        }

        /// <summary>
        /// Applique des mises à jour sur les clients des clients dont les id sont contenus dans la liste en paramètre.
        /// </summary>
        /// <param name="patientIds"></param>
        /// <param name="beforeAfterTransform"></param>
        /// <exception cref="InvalidOperationException"></exception>
        /// <exception cref="Exception"></exception>
        public void Update(List<uint> patientIds, Func<caldelixClientsData, caldelixClientsData> beforeAfterTransform)
        {
            // Scans clients.dat on key 0 and replaces each record whose id is in patientIds with
            // the output of beforeAfterTransform. Unlike the read methods, this one logs and
            // rethrows errors: an open failure, a failed write, and an empty or null patientIds
            // (thrown by Min) all reach the caller.
            List<caldelixClientsData> lstClients = new List<caldelixClientsData>();
            CaldelixFileBase<caldelixClientsData> file = null;
            bool isOpenFile = false;

            try
            {
                caldelixClientsData specificRecord = new caldelixClientsData();
                file = new CaldelixFileBase<caldelixClientsData>(CaldelixNetDALManager.FILE_CLIENTS_DAT, _logger);
                short errcode = (short)file.Open();
                if (errcode != 0)
                {
                    _logger?.Error($"Erreur Open file:{CaldelixNetDALManager.FILE_CLIENTS_DAT}. Code {errcode}");
                    throw new InvalidOperationException($"Erreur Open file:{CaldelixNetDALManager.FILE_CLIENTS_DAT}. Code {errcode}");
                }
                isOpenFile = true;

                CaldelixErrorEnum ret;
                // The scan starts at the smallest requested id, so lower ids are never read; for
                // ids {12, 7} it starts at 7. It then runs to the end of the file rather than
                // stopping at the largest id, and Contains searches the list linearly for each
                // record read.
                uint startPatientId = patientIds.Min();
                ret = file.Index(CaldelixOperationEnum.GetGreaterOrEqual, 0, ref specificRecord, startPatientId);

                while (ret == CaldelixErrorEnum.Success && specificRecord.etCiv.numero > 0)
                {
                    if (patientIds.Contains(specificRecord.etCiv.numero))
                    {
                        uint patientId = specificRecord.etCiv.numero;

                        specificRecord = beforeAfterTransform(specificRecord);

                        // If the transform changes the record's id, the record is not written and
                        // no error is raised.
                        if (patientId == specificRecord.etCiv.numero)
                        {
                            // A failed write ends the scan with an exception naming the patient
                            // id.
                            ret = file.Index(CaldelixOperationEnum.Update, 0, ref specificRecord, startPatientId);
                            if (ret != CaldelixErrorEnum.Success)
                                throw new Exception($"Echec de la mise à jour des données du patient ID {specificRecord.etCiv.numero}");
                        }
                    }
                    // After each record, whether written or not, the scan reads the next key 0
                    // entry.
                    ret = file.Index(CaldelixOperationEnum.GetNext, 0, ref specificRecord, startPatientId);
                }//fin while
            }
            catch (Exception ex)
            {
                _logger?.Error("Erreur sur clientService.Update", ex);
                throw;
            }
            finally
            {
                if (isOpenFile)
                    file.Close();
            }
        }
    }
}
