/*
 * Reads and writes MultiCriteriaSearch records in RECMULT.DAT, whose records carry a data zone of
 * variable length. Before a write, the item packs its zone with SetDataZoneVariable, and the
 * length to write is worked out from the item. After a read, each returned item unpacks its zone
 * with GetDataZoneVariable. RemoveById finds a record by id and deletes it, reaching the typed
 * file API by reflection.
 */
using CaldelixNetDAL.Services.Abstract;
using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;
using CaldelixNetLib.Interop;
using System;
using System.Collections.Generic;
using CaldelixNetLib.Btrieve;
using System.Runtime.InteropServices;
using CaldelixNetLib.Converter;

namespace CaldelixNetDAL.Services
{
    public class MultiCriteriaSearchService : CaldelixGenericVariableService<MultiCriteriaSearch>, IMultiCriteriaSearchService
    {
        public override Type BtrieveStructType => typeof(InteropBtrieve.caldelixRMRec);

        public override string BtrieveFileName => "RECMULT.DAT";

        public MultiCriteriaSearchService(IBtrieveService caldelixService, ILogManager logger) : base(caldelixService, logger) { }

        public override bool Add(MultiCriteriaSearch item, int cabinet = 0)
        {
            item.SetDataZoneVariable();

            // The byte count written is the marshalled struct size, minus 16000, plus the item's
            // RealSizeArray; for example, RealSizeArray 500 writes the struct size minus 15500
            // bytes. SetDataZoneVariable runs first so that the zone is packed before the write.
            int variableStructureSize = Marshal.SizeOf<InteropBtrieve.caldelixRMRec>() - 16000 + item.RealSizeArray;

            return (base.Add(item, variableStructureSize, 0));
        }

        public override bool Update(MultiCriteriaSearch item, int cle = 0, int cabinet = 0)
        {
            item.SetDataZoneVariable();

            // Uses the same length rule as Add, and passes the key number and cabinet through
            // unchanged.
            int variableStructureSize = Marshal.SizeOf<InteropBtrieve.caldelixRMRec>() - 16000 + item.RealSizeArray;

            return (base.Update(item, variableStructureSize, cle, cabinet));
        }

        public override List<MultiCriteriaSearch> GetAll(int cabinet = 0)
        {
            var list = base.GetAll(cabinet);

            // A null list from the base class is returned as is; otherwise every loaded item
            // unpacks its data zone before the list is returned.
            list?.ForEach(x => x.GetDataZoneVariable());

            return (list);
        }

        public override MultiCriteriaSearch GetSingleKey(int cle, int cabinet, params object[] keyValues)
        {
            var item = base.GetSingleKey(cle, cabinet, keyValues);

            // A missing record stays null, and a found one unpacks its data zone.
            item?.GetDataZoneVariable();

            return (item);
        }

        public bool RemoveById(int id)
        {
            ICaldelixFileBase caldelixFile = null;
            try
            {
                caldelixFile = CreateOpenCaldelixFile();

                // The struct type is only known at run time, so the typed Index method of
                // CaldelixFileBase is found and called by reflection.
                Type[] oTypeOfOperation = new Type[4] { typeof(CaldelixOperationEnum), typeof(int), BtrieveStructType.MakeByRefType(), typeof(object[]) };
                // getEqual on key 0 with the id places the file on that record, and the null
                // struct slot is filled through the ref parameter.
                object[] oParameters = new object[4] { CaldelixOperationEnum.getEqual, 0, null, new object[] { id } };
                var method = (typeof(CaldelixFileBase<>).MakeGenericType(new Type[] { BtrieveStructType })).GetMethod("Index", oTypeOfOperation);

                CaldelixErrorEnum result = (CaldelixErrorEnum)method.Invoke(caldelixFile, oParameters);
                if (result == CaldelixErrorEnum.Success)
                {
                    // Delete runs only after the lookup succeeded, so it acts on the record just
                    // found.
                    oParameters = new object[4] { CaldelixOperationEnum.delete, 0, null, new object[] { id } };
                    result = (CaldelixErrorEnum)method.Invoke(caldelixFile, oParameters);
                }

                // Gives false when the lookup or the delete returns any other code.
                return (result == CaldelixErrorEnum.Success);
            }
            catch (Exception e)
            {
                // Any exception, including one from reflection, is logged and reported as false,
                // and finally still closes the file.
                _logger?.Error(string.Format("MultiCriteriaSearchService.RemoveById {0} - Erreur innatendu.", id), e);
                return false;
            }
            finally
            {
                if (caldelixFile != null)
                {
                    caldelixFile.Close();
                }
            }
        }
    }
}
