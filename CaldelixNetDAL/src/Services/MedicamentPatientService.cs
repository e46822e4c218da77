using System;
using System.Collections.Generic;
using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;
using static CaldelixNetLib.Interop.InteropBtrieve;
using CaldelixNetLib.Btrieve;
using CaldelixNetDAL.Services.Abstract;
using CaldelixNetLib.Converter;

namespace CaldelixNetDAL.Services
{
    /// <summary>
    /// Classe permettant d echanger entre le format Btrieve (Natif Delphi) et les médicaments patient de type net.
    /// </summary>
    public class MedicamentPatientService : CaldelixGenericService<MedicamentPatientV3>, IMedicamentPatientService
    {
        /// <summary>
        /// Type de la structure Btrieve.
        /// </summary>
        /// <remarks>
        /// Cette propriété doit être obligatoirement renseignée dans les classes tierces afin que le gestionnaire générique puisse faire le lien et exécuter les 
        /// opérations sur la bonne structure Btrieve. <see cref="InteropBtrieve.caldelixMedicamentPatient"/> 
        /// </remarks>
        public override Type BtrieveStructType { get { return typeof(caldelixMedicamentPatient); } }

        /// <summary>
        /// Nom du fichier Btrieve.
        /// </summary>
        /// <remarks>
        /// Cette propriété doit être obligatoirement renseignée dans les classes tierces afin que le gestionnaire générique puisse faire le lien et exécuter les 
        /// opérations sur la bonne structure Btrieve.
        /// </remarks>
        public override string BtrieveFileName { get { return "medipris.dat"; } }

        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="caldelixService">Service BTrieve</param>
        /// <param name="logger">Log</param>
        public MedicamentPatientService(IBtrieveService caldelixService, ILogManager logger) : base(caldelixService, logger)
        {

        }
        /// <summary>
        /// Méthode permettant de récupérer l'ensemble des mémdicaments pris par un patient donné
        /// </summary>
        /// <param name="patientId">Identifiant du patient</param>
        /// <returns></returns>
        public List<MedicamentPatientV3> GetMedicamentPatient(uint patientId)
        {
            // Zero is not a valid patient number and yields null, not an empty list.
            if(patientId == 0)
            {
                return null;
            }
            List<caldelixMedicamentPatient> liste = new List<caldelixMedicamentPatient>();
            ICaldelixFileBase caldelixOperation = null;
            try
            {
                caldelixOperation = CreateOpenCaldelixFile();
                caldelixMedicamentPatient item = new caldelixMedicamentPatient();

                // lecture à partir du premier médicament du patient
                item = CaldelixOperation<caldelixMedicamentPatient>(caldelixOperation, CaldelixOperationEnum.B_GET_GE, 0, item, patientId);
                if (item.numFiche == patientId)
                {
                    liste.Add(item);
                    do
                    {
                        // Records of one patient are contiguous in key order, so reading next
                        // until the number changes collects them all.
                        item = CaldelixOperation<caldelixMedicamentPatient>(caldelixOperation, CaldelixOperationEnum.B_GET_NEXT, 0, item, item.numFiche);
                        if (item.numFiche == patientId)
                        {
                            liste.Add(item);
                        }
                    } while (item.numFiche == patientId);
                }

                return CaldelixHelper.ListeConversionCaldelixToNet<caldelixMedicamentPatient, MedicamentPatientV3>(liste);
                
            }
            catch (Exception ex)
            {
                _logger?.Error("MedicamentPatientService.GetMedicamentPatient - Erreur innatendu.",ex);
                return null;
            }
            finally
            {
                if (caldelixOperation != null) caldelixOperation.Close();
            }
        }

    }
}
