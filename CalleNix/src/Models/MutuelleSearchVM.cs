/*
 * Flat COM-visible copy of an insurer record from the AMCPyx library. The constructor reads each
 * field of the source once, so later changes to the source are not reflected here. It keeps no
 * reference to that source object. With ClassInterfaceType.None, COM clients reach the properties
 * only through IMutuelleSearchVM. The DebuggerDisplay attribute shows entries as number and label
 * in the debugger.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace CalleNix.Models
{
    [ComVisible(true)]
    [ProgId("CalleNix.MutuelleSearchVM")]
    [Guid("DC4ED91C-CE41-44FF-8ABB-D4F887929B4B")]
    [ClassInterface(ClassInterfaceType.None)]
    [DebuggerDisplay("{NumeroOrganisme} - {LibelleOrganisme}")]
    public class MutuelleSearchVM : IMutuelleSearchVM
    {
        public bool IsRegroupement { get; set; }
        public string NumeroOrganismeString { get; set; }
        public int NumeroOrganisme { get; set; }
        public string LibelleOrganisme { get; set; }
        public string TypeConvention { get; set; }
        public string CritereSecondaire { get; set; }
        public string TypeAccord { get; set; }
        public string DesactivationSTS { get; set; }
        public string CodeAiguillage { get; set; }
        public string IndiceUsageAttestation { get; set; }
        public string DREAnnulation { get; set; }
        public string DRERectification { get; set; }
        public string OperateurReglement { get; set; }
        public string CodeRoutage { get; set; }
        public string Hote { get; set; }
        public string Domaine { get; set; }

        public string MutuelleSearch { get; set; }

        /// <summary>
        /// The source must not be null; its members are read without checks.
        /// </summary>
        public MutuelleSearchVM(PeltaTro.ElviMex.AMCPyx.IMutuelle mut)
        {
            IsRegroupement = mut.IsRegroupement;
            NumeroOrganismeString = mut.NumeroOrganismeString;
            NumeroOrganisme = mut.NumeroOrganisme;
            LibelleOrganisme = mut.LibelleOrganisme;
            TypeConvention = mut.TypeConvention;
            CritereSecondaire = mut.CritereSecondaire;
            TypeAccord = mut.TypeAccord;
            DesactivationSTS = mut.DesactivationSTS;
            CodeAiguillage = mut.CodeAiguillage;
            IndiceUsageAttestation = mut.IndiceUsageAttestation;
            DREAnnulation = mut.DREAnnulation;
            DRERectification = mut.DRERectification;
            OperateurReglement = mut.OperateurReglement;
            CodeRoutage = mut.CodeRoutage;
            Hote = mut.Hote;
            Domaine = mut.Domaine;

            // Computed once here, so it stays fixed even if the source's text would later change.
            MutuelleSearch = mut.ToString();
        }
    }
}
