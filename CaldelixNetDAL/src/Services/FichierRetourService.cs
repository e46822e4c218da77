/*
 * Gives the generic base the Btrieve record layout and file name pattern for SESAM return files,
 * adding no other behavior.
 */
using System;
using CaldelixNetDAL.Services.Abstract;
using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;
using static CaldelixNetLib.Interop.InteropBtrieve;

namespace CaldelixNetDAL.Services
{
    /// <summary>
    /// Service d'accés aux fichiers retour SESAM
    /// </summary>
    public class FichierRetourService : CaldelixGenericService<FichierSesamV3>, IFichierRetourService
    {
        public override Type BtrieveStructType { get { return typeof(caldelixFichierSesam); } }

        /// <summary>
        /// {0:00} pads a number to two digits when formatted, so 3 gives jnret03.dat.
        /// </summary>
        public override string BtrieveFileName { get { return "jnret{0:00}.dat"; } }

        public FichierRetourService(IBtrieveService caldelixService, ILogManager logger) : base(caldelixService, logger)
        {
        }
    }
}
