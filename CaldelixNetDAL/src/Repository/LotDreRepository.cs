using System.Collections.Generic;
using CaldelixNetLib;
using CaldelixNetLib.Converter;
using CaldelixNetLib.Interop;
using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;

namespace CaldelixNetDAL.Repository
{
    public partial class LotDreRepository : IGenericDataRepository<LotDreV3>
    {
        /// <summary>
        /// The logger of the other modules to use.
        /// </summary>
        private readonly ILogManager _logger = null;



        /// <summary> /!\ Use this constructor of this class only if a new transaction is necessary.</summary>
        internal LotDreRepository(ILogManager logger = null)
        {
            _logger = logger;
        }



        public bool Add(LotDreV3 item)
        {
            // Forwards to the by-ref Add overload declared in another part of this partial class.
            return Add(ref item);
        }



        public List<LotDreV3> GetAllLotDre(int numCab)
        {
            // Loads every batch record of the practice file named from numCab and converts each
            // one.
            return CaldelixHelper.ListeConversionCaldelixToNet<InteropBtrieve.caldelixLotDRE, LotDreV3>(CaldelixNetManager.GetAllRecords<InteropBtrieve.caldelixLotDRE>(string.Format(CaldelixNetDALManager.FILE_FICHIER_LOTDRE_DAT, numCab)));
        }
    }
}
