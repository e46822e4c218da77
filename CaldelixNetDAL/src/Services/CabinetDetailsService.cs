/*
 * Binds the generic Btrieve service to CabinetDetails records stored in "cabdetai.dat" with the
 * caldelixCabinetDetails native layout; all reading and writing comes from the base class.
 */
using CaldelixNetDAL.Services.Abstract;
using static CaldelixNetLib.Interop.InteropBtrieve;
using PeltaTro.EntitiesV3;
using System;
using ICabinetDetailsService = CaldelixNetDAL.Services.Abstract.ICabinetDetailsService;
using CalbeVo.Diagnostic;

namespace CaldelixNetDAL.Services
{
    public class CabinetDetailsService : CaldelixGenericService<CabinetDetails>, ICabinetDetailsService
    {
        public override Type BtrieveStructType => typeof(caldelixCabinetDetails);

        public override string BtrieveFileName => "cabdetai.dat";

        public CabinetDetailsService(IBtrieveService caldelixService, ILogManager logger)
            : base(caldelixService, logger)
        { }
    }
}
