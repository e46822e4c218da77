/*
 * Binds ClientMutuelleV3 entities to the caldelixClientMutuelle record layout of Cliemut.dat.
 * Every read and write comes from the generic Caldelix service base, and nothing is added here.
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
    public class ClientMutuelleService : CaldelixGenericService<ClientMutuelleV3>, IClientMutuelleService
    {
        public override Type BtrieveStructType => typeof(caldelixClientMutuelle);

        public override string BtrieveFileName => "Cliemut.dat";

        public ClientMutuelleService(IBtrieveService caldelixService, ILogManager logger) : base(caldelixService, logger) { }
    }
}
