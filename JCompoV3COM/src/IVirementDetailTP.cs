/*
 * COM-visible dual interface for one line of a transfer's detail. The fixed DispIds let late-bound
 * hosts reach each property by number, so renumbering them breaks those hosts.
 */
using System;
using System.Runtime.InteropServices;

namespace JCompoV3COM
{
    /// <summary>
    /// Ligne d'écriture (facture) d'un virement de tiers payant.
    /// </summary>
    [ComVisible(true)]
    [Guid("dcc71d5f-140f-4772-97b1-4693d0caa0e6")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IVirementDetailTP
    {
        [DispId(1)]
        Int32 NumeroFacture { get; set; }

        [DispId(2)]
        String Libelle { get; set; }

        [DispId(3)]
        String Piece { get; set; }

        [DispId(4)]
        Int32 Montant { get; set; }
    }
}
