/*
 * Wraps a GroupeCollection and exposes read-only views of it. The flags report whether a group of
 * a given type is present. The value properties read from the first G1610_Prestation or
 * G2100_CodeActeCCAM group in the collection.
 */
using PeltaTro.GroupeB2;
using System;
using System.Linq;

namespace PeltaTro.EntitySV
{
    public class ActeFSE
    {
        /// <summary>
        /// IsIK checks the IK group type and IsIFD checks the IFD group type, the names matching
        /// the types.
        /// </summary>
        public bool IsIK => GroupesActeFSE.Any(x => x is G1630_PrestationIK);
        public bool IsIFD => GroupesActeFSE.Any(x => x is G1620_PrestationIFD);
        public bool IsCCAM => GroupesActeFSE.Any(x => x is G2100_CodeActeCCAM);

        /// <summary>
        /// Each of these looks the group up again on every access. When no G1610_Prestation group
        /// is present, GetGroupe returns null, so reading the property throws
        /// NullReferenceException.
        /// </summary>
        public string CodePrestation => GroupesActeFSE.GetGroupe<G1610_Prestation>().CodePrestation;
        public decimal Coefficient => GroupesActeFSE.GetGroupe<G1610_Prestation>().Coefficient;
        public DateTime? DateExecution => GroupesActeFSE.GetGroupe<G1610_Prestation>().DateExecution;
        public decimal MontantHonoraires => GroupesActeFSE.GetGroupe<G1610_Prestation>().MontantHonoraires;
        public decimal MontantAMO => GroupesActeFSE.GetGroupe<G1610_Prestation>().MontantAMO;
        public decimal MontantAMC => GroupesActeFSE.GetGroupe<G1610_Prestation>().MontantAMC;
        public string CodeCCAM => GroupesActeFSE.GetGroupe<G2100_CodeActeCCAM>().CodeCCAM;

        /// <summary>
        /// The setter can replace the whole collection, for example with one filled by
        /// InitFromBuffer, and the properties above always read the current one.
        /// </summary>
        public GroupeB2.GroupeCollection GroupesActeFSE { get; set; } = new GroupeB2.GroupeCollection();
    }
}
