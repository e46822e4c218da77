/*
 * Fetches the soins3.dat records that go with a list of Soin1V3 cares. A single opened file serves
 * every lookup, each made on key 0 with the care's date in integer form and its care number.
 * Records whose date matches are converted to Soin3V3.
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
    public class Soin3Service : CaldelixGenericService<Soin3V3>, ISoin3Service
    {
        /// <summary>
        /// Type de la structure btrieve represente l entite
        /// </summary>
        public override System.Type BtrieveStructType
        {
            get { return (typeof(InteropBtrieve.caldelixSoins3Data)); }
        }

        public override string BtrieveFileName
        {
            get { return ("soins3.dat"); }
        }

        public Soin3Service(IBtrieveService caldelixService, ILogManager logger) : base(caldelixService, logger) { }

        #region Soin3
        /// <summary>
        /// Récupération des soins3 à partir d'une liste de Soin1V3
        /// </summary>
        /// <param name="soins1"></param>
        /// <returns></returns>
        public List<Soin3V3> GetFromListeSoins1(List<Soin1V3> soins1)
        {
            // Null input gives null, while an exception later still yields the records gathered so
            // far.
            if (soins1 == null)
                return (null);

            List<InteropBtrieve.caldelixSoins3Data> lstSoinsCaldelix = new List<InteropBtrieve.caldelixSoins3Data>();

            // This struct is shared by all iterations and keeps the result of the previous search.
            InteropBtrieve.caldelixSoins3Data soinCaldelix = new InteropBtrieve.caldelixSoins3Data();

            try
            {
                var file = CreateOpenCaldelixFile();

                soins1.ForEach(x =>
                {
                    int date = x.DateDuSoin.GetDateLongueV3();
                    // The key holds only the date and the care number; no client or cabinet value
                    // takes part.
                    soinCaldelix = CaldelixOperation<InteropBtrieve.caldelixSoins3Data>(file, CaldelixOperationEnum.getEqual, 0, soinCaldelix, date, x.NumeroSoin);
                    // Since the struct carries over between lookups, a record is added only when
                    // its Date equals the searched date.
                    if (soinCaldelix.Date == date)
                        lstSoinsCaldelix.Add(soinCaldelix);
                });

                file.Close();
            }
            catch (System.Exception exc)
            {
                _logger.Error("Soin3Service.GetFromListeSoins1. ", exc);
            }

            return (lstSoinsCaldelix.ListeConversionCaldelixToNet<InteropBtrieve.caldelixSoins3Data, Soin3V3>());
        }
        #endregion
    }
}
