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
    public class Devis1Service : CaldelixGenericService<Devis1V3>, IDevis1Service
    {
        /// <summary>
        /// Type de la structure Btrieve.
        /// </summary>
        /// <remarks>
        /// Cette propriété doit être obligatoirement renseignée dans les classes tierces afin que le gestionnaire générique puisse faire le lien et exécuter les 
        /// opérations sur la bonne structure Btrieve. <see cref="InteropBtrieve.caldelixDevis"/> 
        /// </remarks>
        public override Type BtrieveStructType { get { return typeof(caldelixDevis); } }

        /// <summary>
        /// Nom du fichier Btrieve.
        /// </summary>
        /// <remarks>
        /// Cette propriété doit être obligatoirement renseignée dans les classes tierces afin que le gestionnaire générique puisse faire le lien et exécuter les 
        /// opérations sur la bonne structure Btrieve.
        /// </remarks>
        public override string BtrieveFileName { get { return "devis.dat"; } }

        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="caldelixService">Service BTrieve</param>
        /// <param name="logger">Log</param>
        public Devis1Service(IBtrieveService caldelixService, ILogManager logger) : base(caldelixService, logger)
        {

        }

        /// <summary>
        /// Méthode permettant de récupérer l'ensemble des lignes de devis pour un numéro de devis donné
        /// </summary>
        /// <param name="NumeroCabinet">Numéro de cabinet</param>
        /// <param name="NumeroClient">Numéro du patient</param>
        /// <param name="NumeroDevis">Numéro du devis</param>
        /// <returns></returns>
        public List<Devis1V3> GetAllLinesDevisByNumero(short NumeroCabinet, uint NumeroClient, short NumeroDevis)
        {
            // A zero in any key part is taken as "not set", so the scan is never started on a
            // partial key.
            if (NumeroCabinet == 0 || NumeroClient == 0 || NumeroDevis == 0)
            {
                _logger.Error("Devis1Service.GetAllLinesDevisByNumero: Un paramètre de la clé (NumeroCabinet, NumeroClient, NumeroDevis) n'est pas ou mal renseigné.");
                return null;
            }
            List<caldelixDevis> liste = new List<caldelixDevis>();
            ICaldelixFileBase caldelixOperation = null;
            try
            {
                caldelixOperation = CreateOpenCaldelixFile();
                caldelixDevis item = new caldelixDevis();
                do
                {
                    // Each B_GET_GT is keyed on the fields of the record just read, so the cursor
                    // moves one line forward in key order; the loop relies on lines of one quote
                    // being contiguous in key 0.
                    item = CaldelixOperation<caldelixDevis>(caldelixOperation, CaldelixOperationEnum.B_GET_GT, 0, item, NumeroCabinet, NumeroClient, NumeroDevis, item.numProp, item.date, item.numLigne);
                    // The first record past the quote, or an empty record at end of file, fails
                    // this test and is not kept.
                    if (item.cabinet == NumeroCabinet && item.numPatient == NumeroClient && item.numDev == NumeroDevis)
                    {
                        liste.Add(item);
                    }
                } while (item.cabinet == NumeroCabinet && item.numPatient == NumeroClient && item.numDev == NumeroDevis);

                // Null is kept for bad keys and errors; callers tell it apart from an empty list.
                return CaldelixHelper.ListeConversionCaldelixToNet<caldelixDevis, Devis1V3>(liste);
            }
            catch (Exception ex)
            {
                _logger?.Error("Soin1Service.GetAllLinesDevisByNumero - Erreur inatendue.", ex);
                return null;
            }
            finally
            {
                // The file is closed on every path, including after a failed read.
                if (caldelixOperation != null) caldelixOperation.Close();
            }
        }

        /// <summary>
        /// Méthode permettant de récupérer l'ensemble des lignes de devis pour un patient donné
        /// </summary>
        /// <param name="NumeroCabinet">Numéro de cabinet</param>
        /// <param name="NumeroClient">Numéro du patient</param>
        /// <returns></returns>
        public List<Devis1V3> GetAllLinesDevisByPatient(short NumeroCabinet, uint NumeroClient)
        {
            if (NumeroCabinet == 0 || NumeroClient == 0)
            {
                _logger.Error("Devis1Service.GetAllLinesDevisByPatient: Un paramètre de la clé (NumeroCabinet, NumeroClient) n'est pas ou mal renseigné.");
                return null;
            }
            List<caldelixDevis> liste = new List<caldelixDevis>();
            ICaldelixFileBase caldelixOperation = null;
            try
            {
                caldelixOperation = CreateOpenCaldelixFile();
                caldelixDevis item = new caldelixDevis();
                do
                {
                    // Only cabinet and patient come from the arguments; quote number, proposal,
                    // date and line are taken from the previous record so the walk covers every
                    // quote of the patient.
                    item = CaldelixOperation<caldelixDevis>(caldelixOperation, CaldelixOperationEnum.B_GET_GT, 0, item, NumeroCabinet, NumeroClient, item.numDev, item.numProp, item.date, item.numLigne);
                    if (item.cabinet == NumeroCabinet && item.numPatient == NumeroClient)
                    {
                        liste.Add(item);
                    }
                } while (item.cabinet == NumeroCabinet && item.numPatient == NumeroClient);

                // Sorted by quote then line so callers can group consecutive lines into quotes.
                return CaldelixHelper.ListeConversionCaldelixToNet<caldelixDevis, Devis1V3>(liste).OrderBy(x=>x.NumeroDevis).ThenBy(x=>x.NumeroLigne).ToList();
            }
            catch (Exception ex)
            {
                _logger?.Error("Soin1Service.GetAllLinesDevisByPatient - Erreur inatendue.", ex);
                return null;
            }
            finally
            {
                if (caldelixOperation != null) caldelixOperation.Close();
            }
        }

        /// <summary>
        /// Méthode permettant de mettre a jour ou inserer une ligne en base
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool AddorUpdate(Devis1V3 item)
        {
            // Line number zero is accepted, unlike the other key parts, which must be non-zero.
            if (item == null || item.NumeroCabinet == 0 || item.NumeroClient == 0 || item.NumeroDevis == 0 || item.NumeroProposition == 0 || item.DateDevis == DateTime.MinValue || item.NumeroLigne < 0)
            {
                _logger.Error("Devis1Service.AddorUpdate: Un paramètre de la clé (NumeroCabinet, NumeroClient, NumeroDevis, NumeroProposition, DateDevis, NumeroLigne) n'est pas ou mal renseigné.");
                return false;
            }
            // A full-key lookup decides between insert and update, so the key fields must be set
            // before the call.
            if (GetSingle(item.NumeroCabinet, item.NumeroClient, item.NumeroDevis, item.NumeroProposition, item.DateDevis, item.NumeroLigne) == null)
                return Add(item);
            else
                return Update(item);
        }

    }
}
