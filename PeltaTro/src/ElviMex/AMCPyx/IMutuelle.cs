/*
 * Declares read-only organism identifiers, codes, host and domain for implementers, plus
 * PanierDeSoinPlafond ceiling codes.
 */
using System.Linq.Expressions;

namespace PeltaTro.ElviMex.AMCPyx
{
    public enum PanierDeSoinPlafond
    {
        /// <summary>
        /// -0 is simply the integer 0, so Sante100 is also the default; Aucun jumps to 99, leaving
        /// 3 to 98 unnamed.
        /// </summary>
        Sante100=-0,
        Modere=1,
        CSS=2,
        Aucun=99
    }

    public interface IMutuelle
    {
        bool IsRegroupement { get; }

        string NumeroOrganismeString { get; }
        int NumeroOrganisme { get; }
        string LibelleOrganisme { get; }
        string TypeConvention { get; }
        string CritereSecondaire { get; }
        string TypeAccord { get; }
        string DesactivationSTS { get; }			
        string CodeAiguillage { get; }
        string IndiceUsageAttestation { get; }
        string DREAnnulation { get; }
        string DRERectification { get; }
        string OperateurReglement { get; }
        string CodeRoutage { get; }
        string Hote { get; }
        string Domaine { get; }

        /// <summary>
        /// Redeclaring ToString makes it a contract member, which every class meets through the
        /// inherited public object.ToString.
        /// </summary>
        string ToString();
    }
}
