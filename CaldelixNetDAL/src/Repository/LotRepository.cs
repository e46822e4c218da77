using System.Collections.Generic;
using CaldelixNetLib;
using CaldelixNetLib.Converter;
using CaldelixNetLib.Interop;
using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;

namespace CaldelixNetDAL.Repository
{
    public partial class LotRepository : IGenericDataRepository<LotV3>
    {
        /// <summary>
        /// The logger of the other modules to use.
        /// </summary>
        private readonly ILogManager _logger = null;



        /// <summary> /!\ Use this constructor of this class only if a new transaction is necessary.</summary>
        internal LotRepository(ILogManager logger = null)
        {
            _logger = logger;
        }



        public bool Add(LotV3 item)
        {
            // Forwards to the by-ref Add overload declared in another part of this partial class.
            return Add(ref item);
        }



        public List<LotV3> GetAllLot(int numCab)
        {
            // Loads every batch record of the practice file named from numCab and converts each
            // one.
            return CaldelixHelper.ListeConversionCaldelixToNet<InteropBtrieve.caldelixLot, LotV3>(CaldelixNetManager.GetAllRecords<InteropBtrieve.caldelixLot>(string.Format(CaldelixNetDALManager.FILE_FICHIER_LOT_DAT, numCab)));
        }
    }
}
