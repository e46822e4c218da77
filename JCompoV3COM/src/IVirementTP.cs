using System;
using System.Runtime.InteropServices;

namespace JCompoV3COM
{
    /// <summary>
    /// Virement de tiers payant validé dans le suivi des RSP580, rendu à l'hôte avec son détail.
    /// </summary>
    [ComVisible(true)]
    [Guid("9ae3c72f-d692-4111-8bd6-498d3a9604dc")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IVirementTP
    {
        [DispId(1)]
        Int32 Montant { get; set; }

        [DispId(2)]
        String Libelle { get; set; }

        [DispId(3)]
        Int32 DateVirement { get; set; }

        [DispId(4)]
        String Mutuelle { get; set; }

        [DispId(5)]
        VirementDetailTP[] VirementDetail { get; set; }
    }
}
