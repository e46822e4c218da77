/*
 * Dual COM interface with three read-write ComparatorChoice values, for AMO, AMC and the address,
 * under fixed DispIds 1 to 3.
 */
using System;
using System.Runtime.InteropServices;
using AssistCcamLib.Models.Specs;

namespace JCompoV3COM
{
    /// <summary>
    /// Résultat d'une comparaison (AMO, AMC, adresse), lu par l'hôte.
    /// </summary>
    [ComVisible(true)]
    [Guid("406a7f3f-87f3-4c77-8e16-508d9b43811e")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IComparatorResult
    {
        [DispId(1)]
        ComparatorChoice AMOResult { get; set; }

        [DispId(2)]
        ComparatorChoice AMCResult { get; set; }

        [DispId(3)]
        ComparatorChoice AddressResult { get; set; }
    }
}
