using System;
using CaldelixNetDAL.Services.Abstract;
using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;
using static CaldelixNetLib.Interop.InteropBtrieve;

namespace CaldelixNetDAL.Services
{
    /// <summary>
    /// Service d'accés aux lots SESAM
    /// </summary>
    public class LotService : CaldelixGenericService<LotV3>, ILotService
    {
        /// <summary>
        /// Records are read with the caldelixLot layout and mapped to LotV3 by the generic base.
        /// </summary>
        public override Type BtrieveStructType { get { return typeof(caldelixLot); } }

        /// <summary>
        /// Two-digit formatted file name, so 7 gives jnlot07.dat.
        /// </summary>
        public override string BtrieveFileName { get { return "jnlot{0:00}.dat"; } }

        public LotService(IBtrieveService caldelixService, ILogManager logger) : base(caldelixService, logger)
        {
        }

    }
}
