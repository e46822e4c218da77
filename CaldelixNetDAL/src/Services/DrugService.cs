/*
 * Gives access to drug records kept in the medicam2.dat Btrieve file, read through the
 * caldelixMedicament structure as DrugV3, and adds a lookup by drug id on top of the generic
 * operations.
 */
using CaldelixNetDAL.Services.Abstract;
using CaldelixNetLib.Btrieve;
using static CaldelixNetLib.Interop.InteropBtrieve;
using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;
using System;

namespace CaldelixNetDAL.Services
{
    public class DrugService : CaldelixGenericService<DrugV3>, IDrugService
    {

        #region CaldelixGenericService Implementation
        public override Type BtrieveStructType => typeof(caldelixMedicament);

        public override string BtrieveFileName => "medicam2.dat";
        #endregion


        public DrugService(IBtrieveService caldelixService, ILogManager logger) : base(caldelixService, logger) { }

        public DrugV3 GetDrugV3ById(uint drugId)
        {
            // Each call opens its own file and closes it in finally, even after an error; any
            // exception, including one raised while opening the file, is logged and turned into a
            // null result.
            ICaldelixFileBase fileOpen = null;
            try
            {
                fileOpen = CreateOpenCaldelixFile();
                return GetSingleKey(fileOpen, 0, drugId);
            }
            catch (Exception exp)
            {
                _logger.Error("Erreur sur DrugService.GetDrugV3ById", exp);
                return null;
            }
            finally
            {
                fileOpen?.Close();
            }
        }

    }
}
