/*
 * Flat, settable copy of a mutual insurer record, filled field by field from an IMutuelle. The
 * parameterless constructor leaves the strings null, the flag false and the number zero.
 */
using PeltaTro.ElviMex.AMCPyx;

namespace LordaLin.ViewModel
{
    public class MutuelleSearchViewModel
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

        public MutuelleSearchViewModel() { }

        /// <summary>
        /// Copies each property of the given insurer once at construction, so mut must not be null.
        /// </summary>
        public MutuelleSearchViewModel(PeltaTro.ElviMex.AMCPyx.IMutuelle mut)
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
            // Keeps the insurer's own text form as computed at construction; editing properties
            // later does not update it.
            MutuelleSearch = mut.ToString();
        }
    }
}
