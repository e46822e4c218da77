/*
 * Reads and writes whole quotes by combining three per-line record services (Devis1, Devis2 and
 * DevisObs) that all use the same six-part line key: cabinet, patient, quote number, proposal
 * number, date and line number. On reads, the Devis1 lines drive the process: for each line, the
 * matching Devis2 and DevisObs records are fetched by that key, and the line is placed under its
 * proposal inside a DevisV3. On writes, every line of the incoming quote is saved through all
 * three services. Then any line that is stored but no longer present in the incoming quote is
 * deleted. Only the Devis1 service is required; a null Devis2 or DevisObs service makes its part
 * of each read and write be skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;
using static CaldelixNetLib.Interop.InteropBtrieve;
using CaldelixNetLib.Btrieve;
using CaldelixNetDAL.Services.Abstract;
using CaldelixNetLib.Converter;

namespace CaldelixNetDAL.Services
{
    /// <summary>
    /// Classe permettant d echanger entre le format Btrieve (Natif Delphi) et les soins de type net.
    /// </summary>
    public class DevisService : IDevisService
    {
        private IBtrieveService _caldelixService;
        private ILogManager _logger;
        /// <summary>
        /// One child service per record kind of a quote line; all three are addressed with the same
        /// key taken from the line's Devis1 part.
        /// </summary>
        IDevis1Service _devis1Service;
        IDevis2Service _devis2Service;
        IDevisObsService _devisObsService;


        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="caldelixService">Service BTrieve</param>
        /// <param name="logger">Log</param>
        public DevisService(IBtrieveService caldelixService, ILogManager logger)
        {
            _caldelixService = caldelixService;
            _logger = logger;

            // The default constructor builds concrete child services that share this instance's
            // Btrieve service and logger, so all three record files go through the same access
            // layer.
            _devis1Service = new Devis1Service(_caldelixService, _logger);
            _devis2Service = new Devis2Service(_caldelixService, _logger);
            _devisObsService = new DevisObsService(_caldelixService, _logger);
        }

        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="caldelixService">Service BTrieve</param>
        /// <param name="logger">Log</param>
        /// <param name="devisService"></param>
        /// <param name="devis2Service"></param>
        /// <param name="devisObsService"></param>
        public DevisService(IBtrieveService caldelixService, ILogManager logger, IDevis1Service devisService, IDevis2Service devis2Service, IDevisObsService devisObsService)
        {

            _caldelixService = caldelixService;
            _logger = logger;

            // Injected services are stored as given and may be null; each method checks them
            // before use instead of failing here.
            _devis1Service = devisService;
            _devis2Service = devis2Service;
            _devisObsService = devisObsService;

        }

        /// <summary>
        /// Méthode permettant de récupérer un devis à partir d'une clé primaire (Cabinet, patient et numéro du devis)
        /// </summary>
        /// <param name="NumeroCabinet"></param>
        /// <param name="NumeroClient"></param>
        /// <param name="NumeroDevis"></param>
        /// <returns></returns>
        public DevisV3 GetDevisByNumero(short NumeroCabinet, uint NumeroClient, short NumeroDevis)
        {
          
            DevisV3 devisFinal = new DevisV3();
            try
            {
                // recupère les lignes des devis
                if (_devis1Service == null)
                {
                    // Without the Devis1 service there are no lines to drive the lookup, so the
                    // read stops here, logs an error and returns null.
                    _logger.Error("DevisService.GetDevisByNumero - Devis1Service non rensigné.");
                    return null;
                }

                // Devis1Service returns null when a key part is zero or the Btrieve read fails,
                // and an empty list when the quote has no line.
                List<Devis1V3> items = _devis1Service.GetAllLinesDevisByNumero(NumeroCabinet, NumeroClient, NumeroDevis);
                if (items.Count == 0)
                {
                    // An empty quote is reported as not found (null), not as an empty DevisV3;
                    // AddorUpdate relies on this null to skip its deletion pass.
                    _logger.Info("DevisService.GetDevisByNumero - Devis non trouvé.");
                    return null;
                }
                foreach (Devis1V3 devis1 in items)
                {

                        Devis2V3 devis2 = null;
                        DevisObsV3 devobs = null;
                        if (_devis2Service != null)
                        {
                            // The Devis2 and DevisObs records are optional companions of the line;
                            // each stays null when its service is absent or GetSingle finds
                            // nothing for the key.
                            devis2 = _devis2Service.GetSingle(devis1.NumeroCabinet, devis1.NumeroClient, devis1.NumeroDevis, devis1.NumeroProposition, devis1.DateDevis, devis1.NumeroLigne);

                        }

                        if (_devisObsService != null)
                        {
                            devobs = _devisObsService.GetSingle(devis1.NumeroCabinet, devis1.NumeroClient, devis1.NumeroDevis, devis1.NumeroProposition, devis1.DateDevis, devis1.NumeroLigne);
                        }
                        // Lines are grouped by proposal number: the first line of a proposal
                        // creates its DevisPropositionV3, and later lines with the same number are
                        // appended to it.
                        DevisPropositionV3 propo = devisFinal.Propositions.Where(x => x.NumeroProposition == devis1.NumeroProposition).FirstOrDefault();
                        if (propo == null || devisFinal.Propositions.Count == 0)
                        {
                            propo = new DevisPropositionV3();
                            devisFinal.Propositions.Add(propo);
                        }

                        propo.Lignes.Add(new DevisLigneV3() { Devis1 = devis1, Devis2 = devis2, DevisObs = devobs });
                    
                }

                return devisFinal;

            }
            catch (Exception ex)
            {
                _logger?.Error("DevisService.GetDevisByNumero - Erreur inatendue.", ex);
                return null;
            }
        }

        /// <summary>
        /// Méthode permettant de récupérer une liste de devis à partir d'un numéro de patient
        /// </summary>
        /// <param name="NumeroCabinet"></param>
        /// <param name="NumeroClient"></param>
        /// <returns></returns>
        public List<DevisV3> GetListeDevisByPatient(short NumeroCabinet, uint NumeroClient)
        {
            List<DevisV3> devisList = new List<DevisV3>();
            try
            {
                // recupère les lignes des devis
                if(_devis1Service == null)
                {
                    _logger.Error("DevisService.GetListeDevisByPatient - Devis1Service non rensigné.");
                    return null;
                }

                // Lines come back sorted by NumeroDevis then NumeroLigne, so all lines of one
                // quote are consecutive and the loop below can split them with a single pass.
                List <Devis1V3> items = _devis1Service.GetAllLinesDevisByPatient(NumeroCabinet, NumeroClient);
                DevisV3 devisFinal = null;
                foreach (Devis1V3 devis1 in items)
                {
                    if (devisFinal == null || devisFinal.NumeroCabinet != devis1.NumeroCabinet || devisFinal.NumeroClient != devis1.NumeroClient || devisFinal.NumeroDevis != devis1.NumeroDevis)
                    {
                        devisFinal = new DevisV3();
                        devisList.Add(devisFinal);
                    }
                    Devis2V3 devis2 = null;
                    DevisObsV3 devobs = null;
                    if(_devis2Service != null)
                    {
                        devis2 = _devis2Service.GetSingle(devis1.NumeroCabinet, devis1.NumeroClient, devis1.NumeroDevis, devis1.NumeroProposition, devis1.DateDevis, devis1.NumeroLigne);
                        
                    }

                    if (_devisObsService != null)
                    {
                        devobs = _devisObsService.GetSingle(devis1.NumeroCabinet, devis1.NumeroClient, devis1.NumeroDevis, devis1.NumeroProposition, devis1.DateDevis, devis1.NumeroLigne);
                    }
                    // Within one quote the lines are ordered by line number, not by proposal, so
                    // proposals can interleave; the lookup by NumeroProposition keeps them grouped
                    // anyway.
                    DevisPropositionV3 propo = devisFinal.Propositions.Where(x => x.NumeroProposition == devis1.NumeroProposition).FirstOrDefault();
                    if (propo == null || devisFinal.Propositions.Count == 0)
                    {
                        propo = new DevisPropositionV3();
                        devisFinal.Propositions.Add(propo);
                    }
                    
                    propo.Lignes.Add(new DevisLigneV3() { Devis1 = devis1, Devis2 = devis2, DevisObs = devobs});
                    
                }

                return devisList;

            }
            catch (Exception ex)
            {
                _logger?.Error("DevisService.GetListeDevisByPatient - Erreur inatendue.", ex);
                return null;
            }
        }

        /// <summary>
        /// Méthode permettant de mettre a jour ou inserer un devis en base
        /// </summary>
        /// <param name="devis"></param>
        /// <returns></returns>
        public bool AddorUpdate(DevisV3 devis)
        {
            try
            {
                if (devis == null)
                {
                    _logger?.Error("DevisService.AddorUpdate - paramètre d'entré null.");
                    return false;
                }
                if (_devis1Service == null)
                {
                    _logger?.Error("DevisService.AddorUpdate - Devis1Service non rensigné.");
                    return false;
                }

                // The stored version is read before any write, so it reflects the state to compare
                // against once the new lines are saved.
                DevisV3 devissave = GetDevisByNumero(devis.NumeroCabinet, devis.NumeroClient, devis.NumeroDevis);
                // The incoming lines are flattened across proposals so that each stored line can
                // be matched against all of them, whatever proposal it was under.
                List<DevisLigneV3> lines = devis.Propositions.SelectMany(x => x.Lignes).ToList();
                // Lines are saved in proposal then line order. The first failing line ends the
                // method with false, and lines saved before it are not undone by this method.
                foreach (DevisPropositionV3 propo in devis.Propositions)
                {
                    foreach (DevisLigneV3 line in propo.Lignes)
                    {
                        // A failed line is logged and the method then returns false.
                        if (!AddorUpdateLine(line))
                        {
                            _logger.Error("DevisService.AddorUpdate :  Erreur sur la mise à jour d'une ligne du devis.");
                            return false;
                        }
                    }
                    
                }
                if(devissave != null)
                {
                    foreach (DevisPropositionV3 propo in devissave.Propositions)
                    {
                        foreach(DevisLigneV3 lgn in propo.Lignes)
                        {
                            // A stored line is deleted only if no new line has the same cabinet,
                            // patient, quote, proposal, date and line number.
                            if(!lines.Any(x=>x.NumeroCabinet == lgn.NumeroCabinet && x.NumeroClient == lgn.NumeroClient && x.NumeroDevis == lgn.NumeroDevis && x.NumeroProposition == lgn.NumeroProposition && x.DateDevis == lgn.DateDevis && x.NumeroLigne == lgn.NumeroLigne) && !DeleteLine(lgn))
                            {
                                _logger.Error("DevisService.AddorUpdate :  Erreur sur la suppression d'une ligne du devis.");
                                return false;
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                _logger?.Error("DevisService.AddorUpdate - Erreur inatendue.", ex);
                return false;
            }
        }

        /// <summary>
        /// Removes the three records of one line. A Devis1 failure stops at once; Devis2 and
        /// DevisObs failures are logged and folded into the result, but the remaining removals
        /// still run.
        /// </summary>
        private bool DeleteLine(DevisLigneV3 line)
        {
            bool result = true;
            // result starts true and is combined with &=, so once any removal fails the method
            // returns false.
            result &= _devis1Service.Remove(line.Devis1);
            if (result == false)
            {
                _logger?.Error(string.Format("DevisService.DeleteLine - Erreur du service Devis1 sur la suppression de la ligne {0} de la propo {1} du devis {2} du patient {3}.", line.NumeroLigne, line.NumeroProposition, line.NumeroDevis, line.NumeroClient));
                return false;
            }

            if (_devis2Service != null)
            {
                result &= _devis2Service.Remove(line.Devis2);
                if (result == false)
                {
                    _logger?.Error(string.Format("DevisService.DeleteLine - Erreur du service Devis2 sur la suppression de la ligne {0} de la propo {1} du devis {2} du patient {3}.", line.NumeroLigne, line.NumeroProposition, line.NumeroDevis, line.NumeroClient));
                }
            }

            if (_devisObsService != null)
            {
                result &= _devisObsService.Remove(line.DevisObs);
                if (result == false)
                {
                    _logger?.Error(string.Format("DevisService.DeleteLine - Erreur du service DevisObs sur la suppression de la ligne {0} de la propo {1} du devis {2} du patient {3}.", line.NumeroLigne, line.NumeroProposition, line.NumeroDevis, line.NumeroClient));
                }
            }

            return result;
        }

        /// <summary>
        /// Saves the three records of one line in the order Devis1, Devis2, DevisObs and stops at
        /// the first failure. Devis1Service.AddorUpdate rejects a line with a zero or unset key
        /// part, and otherwise inserts or updates depending on whether GetSingle finds the key.
        /// </summary>
        private bool AddorUpdateLine(DevisLigneV3 line)
        {
            bool result = true;

            result &= _devis1Service.AddorUpdate(line.Devis1);
            if (result == false)
            {
                _logger?.Error(string.Format("DevisService.AddorUpdateLine - Erreur du service Devis1 sur la mise à jour de la ligne {0} de la propo {1} du devis {2} du patient {3}.", line.NumeroLigne, line.NumeroProposition, line.NumeroDevis, line.NumeroClient));
                return false;
            }

            if (_devis2Service != null)
            {
                // Devis2 and DevisObs are saved only when their service is present, so a line's
                // Devis2 or DevisObs value is passed as is, even if it is null.
                result &= _devis2Service.AddorUpdate(line.Devis2);
                if (result == false)
                {
                    _logger?.Error(string.Format("DevisService.AddorUpdateLine - Erreur du service Devis2 sur la mise à jour de la ligne {0} de la propo {1} du devis {2} du patient {3}.", line.NumeroLigne, line.NumeroProposition, line.NumeroDevis, line.NumeroClient));
                    return false;
                }
            }

            if (_devisObsService != null)
            {
                result &= _devisObsService.AddorUpdate(line.DevisObs);
                if (result == false)
                {
                    _logger?.Error(string.Format("DevisService.AddorUpdateLine - Erreur du service DevisObs sur la mise à jour de la ligne {0} de la propo {1} du devis {2} du patient {3}.", line.NumeroLigne, line.NumeroProposition, line.NumeroDevis, line.NumeroClient));
                    return false;
                }
            }

            return result;
        }

    }
}
