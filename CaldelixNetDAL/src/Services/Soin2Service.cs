/*
 * Fetches the soins2.dat records that go with a list of Soin1V3 cares. One file is opened for the
 * whole list, and each care is looked up on key 0 by its date in integer form and its care number.
 * Only matches are kept and converted to Soin2V3.
 */
using CaldelixNetDAL.Services.Abstract;
using CaldelixNetLib.Btrieve;
using CaldelixNetLib.Converter;
using CaldelixNetLib.Interop;
using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;
using System.Collections.Generic;

namespace CaldelixNetDAL.Services
{
    public class Soin2Service : CaldelixGenericService<Soin2V3>, ISoin2Service
    {
        /// <summary>
        /// Type de la structure btrieve represente l entite
        /// </summary>
        public override System.Type BtrieveStructType
        {
            get { return (typeof(InteropBtrieve.caldelixSoins2Data)); }
        }

        public override string BtrieveFileName
        {
            get { return ("soins2.dat"); }
        }

        public Soin2Service(IBtrieveService caldelixService, ILogManager logger) : base(caldelixService, logger) { }

        #region Soin2 
        /// <summary>
        /// Récupération des soins2 à partir d'une liste de Soin1V3
        /// </summary>
        /// <param name="soins1"></param>
        /// <returns></returns>
        public List<Soin2V3> GetFromListeSoins1(List<Soin1V3> soins1)
        {
            // Null input gives null. A failure later still returns whatever records were gathered
            // before it.
            if (soins1 == null)
                return (null);

            List<InteropBtrieve.caldelixSoins2Data> lstSoinsCaldelix = new List<InteropBtrieve.caldelixSoins2Data>();

            // One struct serves every lookup in the loop, holding whatever the last search
            // returned.
            InteropBtrieve.caldelixSoins2Data soinCaldelix = new InteropBtrieve.caldelixSoins2Data();

            try
            {
                var file = CreateOpenCaldelixFile();

                soins1.ForEach(x =>
                {
                    int date = x.DateDuSoin.GetDateLongueV3();
                    // The lookup uses only the date and care number, with no client value in the
                    // key.
                    soinCaldelix = CaldelixOperation<InteropBtrieve.caldelixSoins2Data>(file, CaldelixOperationEnum.getEqual, 0, soinCaldelix, date, x.NumeroSoin);
                    // Because soinCaldelix is reused across lookups, a record is kept only when
                    // the returned Date equals the date searched for.
                    if (soinCaldelix.Date == date)
                        lstSoinsCaldelix.Add(soinCaldelix);
                });

                file.Close();
            }
            catch (System.Exception exc)
            {
                _logger.Error("Soin2Service.GetFromListeSoins1.", exc);
            }

            return (lstSoinsCaldelix.ListeConversionCaldelixToNet<InteropBtrieve.caldelixSoins2Data, Soin2V3>());
        }
        #endregion 
    }
}
