using System;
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
    public class EtatPhysioPathoService : CaldelixGenericService<EtatPhysioPathoV3>, IEtatPhysioPathoService
    {
        /// <summary>
        /// Type de la structure Btrieve.
        /// </summary>
        /// <remarks>
        /// Cette propriété doit être obligatoirement renseignée dans les classes tierces afin que le gestionnaire générique puisse faire le lien et exécuter les 
        /// opérations sur la bonne structure Btrieve. <see cref="InteropBtrieve.caldelixEtatPhysioPatho"/> 
        /// </remarks>
        public override Type BtrieveStructType { get { return typeof(caldelixEtatPhysioPatho); } }

        /// <summary>
        /// Nom du fichier Btrieve.
        /// </summary>
        /// <remarks>
        /// Cette propriété doit être obligatoirement renseignée dans les classes tierces afin que le gestionnaire générique puisse faire le lien et exécuter les 
        /// opérations sur la bonne structure Btrieve.
        /// </remarks>
        public override string BtrieveFileName { get { return "vleppcli.dat"; } }

        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="caldelixService">Service BTrieve</param>
        /// <param name="logger">Log</param>
        public EtatPhysioPathoService(IBtrieveService caldelixService, ILogManager logger) : base(caldelixService, logger)
        {

        }

        /// <summary>
        /// Méthode permettant de supprimer un état physio à partir d'un ID
        /// </summary>
        /// <param name="id">Identifiant de l'états physio</param>
        /// <returns>True la suppression c'est bien passée</returns>
        public bool RemoveById(uint id)
        {
            ICaldelixFileBase caldelixOperation = null;
        try
        {
            caldelixOperation = CreateOpenCaldelixFile();
            // Signature of the generic Index method, resolved by reflection because the record
            // type is only known at run time.
            Type[] paramType =
                {
                typeof(CaldelixOperationEnum), typeof(int), BtrieveStructType.MakeByRefType(),
                typeof(object[])
            };
            // Key 0 is searched for an exact match on the id alone.
            object[] param = { CaldelixOperationEnum.B_GET_EQUAL, 0, null, new object[] { id } };
            CaldelixErrorEnum caldelixErrorStatus =
                (CaldelixErrorEnum)(typeof(CaldelixFileBase<>).MakeGenericType(BtrieveStructType).GetMethod("Index", paramType)
                    .Invoke(caldelixOperation, param));
            // on a trouvé la ligne
            if (caldelixErrorStatus == CaldelixErrorEnum.B_OPERATION_SUCCEEDED)
            {
                // suppression de l'enregistrement que l'on vient de récupérer avec la fonction B_GET_EQUAL
                param = new object[] { CaldelixOperationEnum.B_DELETE, 0, null, new object[] { id } };
                    // Delete acts on the record positioned by the previous B_GET_EQUAL, so both
                    // calls must use the same open file.
                    caldelixErrorStatus = (CaldelixErrorEnum)(typeof(CaldelixFileBase<>).MakeGenericType(BtrieveStructType).GetMethod("Index", paramType).Invoke(caldelixOperation, param));
                }
            // An id that is not found returns false, the same as a failed delete.
            return caldelixErrorStatus == CaldelixErrorEnum.B_OPERATION_SUCCEEDED;
            
            }
        catch (Exception ex)
            {
                _logger?.Error(string.Format("EtatPhysioPathoService.RemoveById {0} - Erreur innatendu.", id), ex);
                return false;
            }
            finally
            {
                if (caldelixOperation != null) caldelixOperation.Close();
            }
        }
    }
}
