using System;
using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;
using static CaldelixNetLib.Interop.InteropBtrieve;
using CaldelixNetLib.Btrieve;
using CaldelixNetDAL.Services.Abstract;
using CaldelixNetLib.Converter;
using System.Runtime.InteropServices;

namespace CaldelixNetDAL.Services
{
    /// <summary>
    /// Classe permettant d echanger entre le format Btrieve (Natif Delphi) et les intolerances quadrimoteur de type net.
    /// </summary>
    public class IntoleranceQMService : CaldelixGenericVariableService<MedicamentIntoleranceQMV3>, IIntoleranceQMService
    {
        /// <summary>
        /// Type de la structure Btrieve.
        /// </summary>
        /// <remarks>
        /// Cette propriété doit être obligatoirement renseignée dans les classes tierces afin que le gestionnaire générique puisse faire le lien et exécuter les 
        /// opérations sur la bonne structure Btrieve. <see cref="InteropBtrieve.caldelixMedicamentIntoleranceQM"/> 
        /// </remarks>
        public override Type BtrieveStructType { get { return typeof(caldelixMedicamentIntoleranceQM); } }

        /// <summary>
        /// Nom du fichier Btrieve.
        /// </summary>
        /// <remarks>
        /// Cette propriété doit être obligatoirement renseignée dans les classes tierces afin que le gestionnaire générique puisse faire le lien et exécuter les 
        /// opérations sur la bonne structure Btrieve.
        /// </remarks>
        public override string BtrieveFileName { get { return "qintole2.dat"; } }

        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="caldelixService">Service BTrieve</param>
        /// <param name="logger">Log</param>
        public IntoleranceQMService(IBtrieveService caldelixService, ILogManager logger) : base(caldelixService, logger)
        {

        }


        /// <summary>
        /// Méthode permettant de mettre a jour ou inserer un intolerance en base
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool AddorUpdate(MedicamentIntoleranceQMV3 item)
        {
            if (item == null || item.NumeroPatient == 0 || item.NumeroQM == 0)
            {
                return false;
            }

            // Record length on disk is the fixed structure size with the text buffer replaced by
            // the used text length; for example a 500-byte structure holding a 300-byte buffer and
            // 40 used bytes gives 240.
            int size = Marshal.SizeOf<caldelixMedicamentIntoleranceQM>() - item.TexteArray.Length + item.Longueur;
                        // Existence is checked on patient, date and QM number before choosing
                        // insert or update.
                        if (GetSingle(item.NumeroPatient, item.DateEnregistrement, item.NumeroQM) == null)
                            return Add(item, size);
                        else
                            return Update(item, size);
        }
    }
}
