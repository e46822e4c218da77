/*
 * Builds a patient's or a practitioner's care list by reading Soin1 records and attaching to each
 * the Soin2 and Soin3 records with the same care date and care number. Patient lists are first
 * looked up in the repo service; when it returns null they are assembled from the three services
 * and stored back, so later calls reuse them. Practitioner lists over a date range are assembled
 * on every call and carry no Soin3 part.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldelixNetDAL.Services.Abstract;
using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;

namespace CaldelixNetDAL.Services
{
    public class SoinsService : ISoinsService
    {
        private IBtrieveService _caldelixService;
        private ILogManager _logger;
        private ISoin1Service _soin1Service;
        private ISoin2Service _soin2Service;
        private ISoin3Service _soin3Service;
        private ISoinsRepoService _soinsRepoService;

        /// <summary>
        /// Builds the three Soin services on the same Btrieve service and logger, plus a new
        /// SoinsRepoService.
        /// </summary>
        public SoinsService(IBtrieveService caldelixService, ILogManager logger)
        {
            _caldelixService = caldelixService;
            _logger = logger;
            _soin1Service = new Soin1Service(_caldelixService,_logger);
            _soin2Service = new Soin2Service(_caldelixService, _logger);
            _soin3Service = new Soin3Service(_caldelixService, _logger);
            _soinsRepoService = new SoinsRepoService();
        }

        /// <summary>
        /// Takes every collaborator from the caller instead of creating them.
        /// </summary>
        public SoinsService(IBtrieveService caldelixService, ILogManager logger, ISoin1Service soin1, ISoin2Service soin2, ISoin3Service soin3, ISoinsRepoService soinsRepoService)
        {
            _caldelixService = caldelixService;
            _logger = logger;
            _soin1Service = soin1;
            _soin2Service = soin2;
            _soin3Service = soin3;
            _soinsRepoService = soinsRepoService;
        }

        public List<SoinV3> GetPatientSoins(uint idPatient)
        {
            var lost = _soinsRepoService.GetPatientSoins(idPatient);

            if (lost == null) //les soins du patient n'ont pas encore ete recuperer ou alors il y a 0 soins
            {
                // Soin2 and Soin3 are looked up before the null check below, so those services are
                // called even when lstSoin1 is null.
                var lstSoin1 = _soin1Service.GetAllPatientSoin1s(idPatient);
                var lstS2 = _soin2Service.GetFromListeSoins1(lstSoin1);
                var lstS3 = _soin3Service.GetFromListeSoins1(lstSoin1);

                if (lstSoin1 == null) return null;

                var lstSoins = new List<SoinV3>();
                lstSoin1.ForEach(x =>
                {
                    // Takes the first Soin2 and Soin3 whose DateSoin and NumeroSoin equal this
                    // Soin1's DateDuSoin and NumeroSoin, e.g. care 4 on a given day gets the first
                    // Soin2 numbered 4 on that day; no match or a null list leaves the part null.
                    lstSoins.Add(new SoinV3
                    {
                        Soin1 = x,
                        Soin2 = lstS2?.Where(s => s.DateSoin == x.DateDuSoin && s.NumeroSoin == x.NumeroSoin).FirstOrDefault(),
                        Soin3 = lstS3?.Where(s => s.DateSoin == x.DateDuSoin && s.NumeroSoin == x.NumeroSoin).FirstOrDefault()
                    });
                });

                // Storing the list lets the next call for this patient skip the file reads.
                _soinsRepoService.UpdatePatientSoins(lstSoins, idPatient);

                return lstSoins;
            }
            else
            {
                return lost;
            }
        }

        /// <summary>
        /// Génère la liste des soins d'un praticien
        /// </summary>
        /// <param name="practitionerPosition">Renseigné pour récupérer les soins d'un praticien avec <paramref name="from"/> et <paramref name="to"/></param>
        /// <param name="from">Date debut de la requête</param>
        /// <param name="to">DateFin de la requête</param>
        /// <returns></returns>
        public List<SoinV3> GetSoins(uint practitionerPosition, DateTime from, DateTime? to = null)
        {
            var lstS1 = _soin1Service.GetSoins1List(from, to, practitionerPosition);
            var lstS2 = _soin2Service.GetFromListeSoins1(lstS1);
            var lstSoins = new List<SoinV3>();

            // Neither list is checked for null here, and the result is not stored in the repo
            // service.
            lstS1.ForEach(x =>
            {
                lstSoins.Add(new SoinV3
                {
                    Soin1 = x,
                    Soin2 = lstS2.Where(s => s.DateSoin == x.DateDuSoin && s.NumeroSoin == x.NumeroSoin).FirstOrDefault(),
                    Soin3 = null //as far as I know we don't need those here..
                });
            });

            return lstSoins;
        }
    }
}
