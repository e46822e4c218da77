/*
 * Maps Client4V3 entities onto the caldelixClients4Data records of Clients4.dat through the
 * generic Caldelix service base. It adds RemoveById, which deletes a record by its key 0 id after
 * confirming the record exists, opening and closing the file within the call.
 */
using CaldelixNetDAL.Services.Abstract;
using CaldelixNetLib.Btrieve;
using CaldelixNetLib.Interop;
using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;
using System;
using static CaldelixNetLib.Interop.InteropBtrieve;

namespace CaldelixNetDAL.Services
{
    public class Client4Service : CaldelixGenericService<Client4V3>, IClient4Service
    {
        public override Type BtrieveStructType => typeof(caldelixClients4Data);

        public override string BtrieveFileName => "Clients4.dat";

        public Client4Service(IBtrieveService caldelixService, ILogManager logger) : base(caldelixService, logger) { }

        #region METHODE PERSO 
        /// <summary>
        /// Deletes only after GetEqual on key 0 has found id. False means the record was missing or
        /// an error occurred, and the error is logged. Index is reached by reflection over
        /// CaldelixFileBase&lt;T&gt; closed on BtrieveStructType, and the null record argument
        /// reaches the by-ref parameter as the struct's default.
        /// </summary>
        public bool RemoveById(uint id)
        {
            ICaldelixFileBase file = null;
            try
            {
                file = CreateOpenCaldelixFile(0);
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
                _logger?.Error($"Client4Service.RemoveById {id} - Erreur innatendu.", ex);
                return false;
            }
            finally
            {
                file?.Close();
            }
        }
        #endregion 
    }
}
