using PeltaTro.GroupeB2;
using System;
using System.Linq;

namespace PeltaTro.EntitySV
{
    /// <summary>
    /// Class comportant l'ensemble des informations nécessaires à creation d'un acte sur le log_feuille qui est la source
    /// des fse au niveau de SesamVitale
    /// </summary>
    public class ActeFSE
    {

        /// <summary>
        /// Groupes de la collection
        /// </summary>
        public GroupeCollection GroupesActeFSE { get; set; } = new GroupeCollection();

        /// <summary>
        /// Check in a l'IK dans la collection
        /// </summary>
        public bool IsIK => GroupesActeFSE.Any(x => x is G1630_PrestationIK);

        /// <summary>
        /// CHeck si j'ai l'IFD dans la collection
        /// </summary>
        public bool IsIFD => GroupesActeFSE.Any(x => x is G1620_PrestationIFD);

        /// <summary>
        /// Check si j'ai al'acte Ccam dans la collection
        /// </summary>
        public bool IsCCAM => GroupesActeFSE.Any(x => x is G2100_CodeActeCCAM);

        /// <summary>
        /// Each of these reads the first G1610 group and throws when none exists.
        /// </summary>
        public string CodePrestation => GroupesActeFSE.GetGroupe<G1610_Prestation>().CodePrestation;

        public decimal Coefficient => GroupesActeFSE.GetGroupe<G1610_Prestation>().Coefficient;

        public DateTime? DateExecution => GroupesActeFSE.GetGroupe<G1610_Prestation>().DateExecution;

        public decimal MontantHonoraires => GroupesActeFSE.GetGroupe<G1610_Prestation>().MontantHonoraires;

        public decimal MontantAMO => GroupesActeFSE.GetGroupe<G1610_Prestation>().MontantAMO;

        public decimal MontantAMC => GroupesActeFSE.GetGroupe<G1610_Prestation>().MontantAMC;

        /// <summary>
        /// Throws when no G2100 group exists; IsCCAM checks for one first.
        /// </summary>
        public string CodeCCAM => GroupesActeFSE.GetGroupe<G2100_CodeActeCCAM>().CodeCCAM;

    }
}
