/*
 * COM-visible read/write view of one insurer record returned to the host by GetSelectedMutuelle.
 * The fixed DispIds 1 to 17 let late-bound callers reach each property by number. MutuelleSearchVM
 * is the implementation shown, and it fills every property from a library record.
 */
using System.Runtime.InteropServices;

namespace CalleNix.Models
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("56FFF334-AE4F-44AF-976F-555A472071EB")]
    public interface IMutuelleSearchVM
    {
        /// <summary>
        /// Holds the source record's ToString text, the form used for display.
        /// </summary>
        [DispId(1)]
        string MutuelleSearch { get; set; }

        [DispId(2)]
        bool IsRegroupement { get; set; }

        [DispId(3)]
        string NumeroOrganismeString { get; set; }

        /// <summary>
        /// Integer form of the organism number; the search filter keeps only values above 9999999.
        /// </summary>
        [DispId(4)]
        int NumeroOrganisme { get; set; }

        [DispId(5)]
        string LibelleOrganisme { get; set; }

        [DispId(6)]
        string TypeConvention { get; set; }

        [DispId(7)]
        string CritereSecondaire { get; set; }

        [DispId(8)]
        string TypeAccord { get; set; }

        [DispId(9)]
        string DesactivationSTS { get; set; }

        [DispId(10)]
        string CodeAiguillage { get; set; }

        [DispId(11)]
        string IndiceUsageAttestation { get; set; }

        [DispId(12)]
        string DREAnnulation { get; set; }

        [DispId(13)]
        string DRERectification { get; set; }

        [DispId(14)]
        string OperateurReglement { get; set; }

        [DispId(15)]
        string CodeRoutage { get; set; }

        [DispId(16)]
        string Hote { get; set; }

        [DispId(17)]
        string Domaine { get; set; }
    }
}
