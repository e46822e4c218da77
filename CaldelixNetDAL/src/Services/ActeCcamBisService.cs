/*
 * Binds the generic Btrieve service to ActeCcamBisV3 records stored in ccambis.dat with the
 * caldelixActeCcamBis layout. It adds no operations of its own, and the constructor only forwards
 * its dependencies to the base.
 */
using CaldelixNetDAL.Services.Abstract;
using static CaldelixNetLib.Interop.InteropBtrieve;
using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;
using System;

namespace CaldelixNetDAL.Services
{
    public class ActeCcamBisService : CaldelixGenericService<ActeCcamBisV3>, IActeCcamBisService
    {


        #region CaldelixGenericService Implementation
        public override Type BtrieveStructType => typeof(caldelixActeCcamBis);

        public override string BtrieveFileName => "ccambis.dat";
        #endregion


        public ActeCcamBisService(IBtrieveService caldelixService, ILogManager logger) : base(caldelixService, logger) { }

    }
}
