/*
 * Stores Client2V3 entities in Clients2.dat as variable-length records. Before Add and Update,
 * ClientZoneVariable prepares the entity's variable zone, and the written length counts only the
 * used part of that zone. After GetAll and GetSingleKey, ClientZoneVariable unpacks the zone
 * again. RemoveById deletes a record by its number on key 0. GetAllNativFromIdsInInterval pages
 * through raw native records in key 0 order without converting them.
 */
using CaldelixNetDAL.Services.Abstract;
using CaldelixNetLib.Btrieve;
using static CaldelixNetLib.Interop.InteropBtrieve;
using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using CaldelixNetLib.Converter;

namespace CaldelixNetDAL.Services
{
    public class Client2Service : CaldelixGenericVariableService<Client2V3>, IClient2Service
    {
        public override Type BtrieveStructType => typeof(caldelixClients2Data);

        public override string BtrieveFileName => "Clients2.dat";

        public Client2Service(IBtrieveService caldelixService, ILogManager logger)
            : base(caldelixService, logger)
        { }

        public override bool Add(Client2V3 item, int cabinet = 0)
        {
            // The variable zone is prepared on the item first, so it is in place before its length
            // is read and before base.Add converts the item.
            ClientZoneVariable.SetDataZoneVariable(item);
            // The record length is the struct size minus the 1024 bytes it reserves for the zone,
            // plus the part in use. With a struct of 2000 bytes and LongueurZoneVariable = 100,
            // 2000 - 1024 + 100 = 1076 bytes are written.
            var length = Marshal.SizeOf<caldelixClients2Data>() - 1024 + item.LongueurZoneVariable;

            // The cabinet argument selects the cabinet file the record is written to.
            return base.Add(item, length, cabinet);
        }

        public override bool Update(Client2V3 item, int cle = 0, int cabinet = 0)
        {
            ClientZoneVariable.SetDataZoneVariable(item);
            // Same length rule as Add, so an update rewrites the record at its current variable
            // size.
            var length = Marshal.SizeOf<caldelixClients2Data>() - 1024 + item.LongueurZoneVariable;

            return base.Update(item, length, cle, cabinet);
        }

        public override List<Client2V3> GetAll(int cabinet = 0)
        {
            var result = base.GetAll(cabinet);
            // The base may return null, in which case null is passed through; otherwise each
            // entity gets its zone unpacked.
            result?.ForEach(x => ClientZoneVariable.GetDataZoneVariable(x));

            return result;
        }

        public override Client2V3 GetSingleKey(int cle, int cabinet, params object[] keyValues)
        {
            var result = base.GetSingleKey(cle, cabinet, keyValues);

            // Unpacks only when a record was found; the base returns null both for "not found" and
            // on error.
            if (result != null)
                ClientZoneVariable.GetDataZoneVariable(result);

            return result;
        }

        /// <summary>
        /// Permet de supprimer préemptivement un client qui n'a jamais été créé dans le cache,
        /// sert normalement pour supprimer des clients qui sont pas dans le fichiers Clients.dat
        /// </summary>
        /// <param name="id">Numéro du client à supprimer</param>
        /// <returns>true si suppression OK, sinon false</returns>
        public bool RemoveById(uint id)
        {
            ICaldelixFileBase fileCaldelix = null;
            try
            {
                // Always works on the default (cabinet 0) Clients2 file.
                fileCaldelix = CreateOpenCaldelixFile();
                // This Index overload takes no length argument, unlike the one used by the generic
                // service.
                var methodType = new Type[]
                {
                    typeof(CaldelixOperationEnum), typeof(int), BtrieveStructType.MakeByRefType(), typeof(object[])
                };
                // GetEqual on key 0 with the id positions on that client. A null buffer is passed
                // because the record content is not needed before the delete.
                var methodParams = new object[] { CaldelixOperationEnum.GetEqual, 0, null, new object[] { id } };
                var indexMethod = typeof(CaldelixFileBase<>).MakeGenericType(BtrieveStructType).GetMethod("Index", methodType);
                var result = (CaldelixErrorEnum)(indexMethod.Invoke(fileCaldelix, methodParams));

                if(result == CaldelixErrorEnum.Ok)
                {
                    methodParams = new object[] { CaldelixOperationEnum.Delete, 0, null, new object[] { id } };
                    result = (CaldelixErrorEnum)(indexMethod.Invoke(fileCaldelix, methodParams));
                }
                // False when the id is not found or the delete fails; only exceptions are logged.
                return result == CaldelixErrorEnum.Ok;
            }
            catch (Exception ex)
            {
                _logger?.Error($"Client2Service.RemoveById {id} - Erreur innatendu.", ex);
                return false;
            }
            finally
            {
                fileCaldelix?.Close();
            }
        }

        public List<caldelixClients2Data> GetAllNativFromIdsInInterval(int startFromId, int pageSize)
        {
            List<caldelixClients2Data> listClients = new List<caldelixClients2Data>();
            CaldelixFileBase<caldelixClients2Data> fileCaldelix = null;
            bool isOpen = false;
           
            try
            {
                caldelixClients2Data itemData = default(caldelixClients2Data);
                // Opens the file by the manager's FILE_CLIENTS2_DAT constant rather than through
                // CreateOpenCaldelixFile, so no cabinet number applies.
                fileCaldelix = new CaldelixFileBase<caldelixClients2Data>(CaldelixNetDALManager.FILE_CLIENTS2_DAT, _logger);
                var code = (short)(fileCaldelix.Open());
              
                // A failed open is logged and returns null, which callers must tell apart from an
                // empty page.
                if (code != (int)CaldelixErrorEnum.Ok)
                {
                    _logger?.Error(string.Format("Erreur Open file:{0}. Code {1}", CaldelixNetDALManager.FILE_CLIENTS2_DAT, code));
                    return null;
                }
                else
                    isOpen = true;

                CaldelixErrorEnum error;
                // With startFromId <= 0, reading starts at the first record whose key 0 is at
                // least that value. With a positive value, a record exactly equal to startFromId
                // is skipped. So passing the last id of the previous page (for example 50)
                // continues with the next existing client after 50.
                if (startFromId <= 0)
                {
                    error = fileCaldelix.Index(CaldelixOperationEnum.GetGreaterOrEqual, 0, ref itemData, new object[] { startFromId });
                }
                else {
                    error = fileCaldelix.Index(CaldelixOperationEnum.GetGreaterOrEqual, 0, ref itemData, new object[] { startFromId });
                    if ((long)itemData.etCiv.numero == startFromId)
                    {
                        error = fileCaldelix.Index(CaldelixOperationEnum.GetNext, 0, ref itemData, new object[] { startFromId });
                    }
                }
                // Stops on any non-Ok status, on a record whose numero is 0 or less, or once
                // pageSize records are collected; a pageSize of 0 or less means no limit.
                while (error == CaldelixErrorEnum.Ok && itemData.etCiv.numero > 0 && (pageSize <= 0 || listClients.Count < pageSize)) {
                    listClients.Add(itemData);
                    error = fileCaldelix.Index(CaldelixOperationEnum.GetNext, 0, ref itemData, new object[] { startFromId });
                }
                return listClients;

            }
            catch (Exception ex)
            {
                _logger?.Error("Erreur sur GetAllNativFromIdsInInterval_client2", ex);
                return null;
            }
            finally
            {
                // isOpen ensures Close is called only on a file that actually opened, not after a
                // failed Open or constructor.
                if (isOpen)
                {
                    fileCaldelix.Close();
                }
            }
        }
    }
}
