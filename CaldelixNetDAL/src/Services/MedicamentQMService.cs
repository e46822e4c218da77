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
    /// Classe permettant d echanger entre le format Btrieve (Natif Delphi) et les Medicaments quadrimoteur de type net.
    /// </summary>
    public class MedicamentQMService : CaldelixGenericVariableService<MedicamentIntoleranceQMV3>, IMedicamentQMService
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
        public override string BtrieveFileName { get { return "qmedica2.dat"; } }

        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="caldelixService">Service BTrieve</param>
        /// <param name="logger">Log</param>
        public MedicamentQMService(IBtrieveService caldelixService, ILogManager logger) : base(caldelixService, logger)
        {

        }

        /// <summary>
        /// Méthode permettant de mettre a jour ou inserer un medicament en base
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool AddorUpdate(MedicamentIntoleranceQMV3 item)
        {
            if (item == null || item.NumeroPatient == 0 || item.NumeroQM == 0)
            {
                return false;
            }

            // Size is computed as for intolerances: fixed structure minus text buffer plus used
            // text length.
            int size = Marshal.SizeOf<caldelixMedicamentIntoleranceQM>() - item.TexteArray.Length + item.Longueur;
            if (GetSingle(item.NumeroPatient, item.DateEnregistrement, item.NumeroQM) == null)
                return Add(item, size);
            else
                return Update(item, size, 0, 1);
        }
    }
}
