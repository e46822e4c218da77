/*
 * Maps AttestationAMCV3 entities onto the caldelixAttestationAMC records of amc_att.dat through
 * the generic Caldelix service base. It adds RemoveById, which looks the id up on key 0 and
 * deletes the record only when that lookup succeeds, with the file opened and closed inside the
 * call.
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
    public class ClientAttestationAMCService : CaldelixGenericService<AttestationAMCV3>, IClientAttestationAMCService
    {
        public override Type BtrieveStructType => typeof(caldelixAttestationAMC);

        public override string BtrieveFileName => "amc_att.dat";

        public ClientAttestationAMCService(IBtrieveService caldelixService, ILogManager logger) : base(caldelixService, logger) { }

        #region METHODE PERSO 
        /// <summary>
        /// Returns true only when both the GetEqual lookup and the Delete succeed. A missing record
        /// and any logged exception, including one raised by the reflective Index call, both give
        /// false. The null passed for the record reaches the by-ref struct parameter as its default
        /// value.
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
                _logger?.Error($"ClientAttestationAMCService.RemoveById {id} - Erreur innatendu.", ex);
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
