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
    public class FseService : CaldelixGenericService<FseV3>, IFseService
    {
        /// <summary>
        /// Type de la structure Btrieve.
        /// </summary>
        /// <remarks>
        /// Cette propriété doit être obligatoirement renseignée dans les classes tierces afin que le gestionnaire générique puisse faire le lien et exécuter les 
        /// opérations sur la bonne structure Btrieve. <see cref="InteropBtrieve.caldelixFSE"/> 
        /// </remarks>
        public override Type BtrieveStructType { get { return typeof(caldelixFSE); } }

        /// <summary>
        /// Nom du fichier Btrieve.
        /// </summary>
        /// <remarks>
        /// Cette propriété doit être obligatoirement renseignée dans les classes tierces afin que le gestionnaire générique puisse faire le lien et exécuter les 
        /// opérations sur la bonne structure Btrieve.
        /// </remarks>
        public override string BtrieveFileName { get { return "JNFSE{0:00}.dat"; } }

        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="caldelixService">Service BTrieve</param>
        /// <param name="logger">Log</param>
        public FseService(IBtrieveService caldelixService, ILogManager logger) : base(caldelixService, logger)
        {

        }
       
    }
}
