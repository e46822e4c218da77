/*
 * Dual COM interface with fixed DispIds 1 to 5 for one act: CodeActe, Dents, IsBitewing,
 * NombreSecteur and NombreRadio, all readable and writable by the host.
 */
using System;
using System.Runtime.InteropServices;

namespace JCompoV3COM
{
    /// <summary>
    /// Acte radio rendu à l'hôte par l'assistant radio.
    /// </summary>
    [ComVisible(true)]
    [Guid("a4db478e-6243-4d09-8496-62325435ac4e")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IActeRadioPatient
    {
        [DispId(1)]
        string CodeActe { get; set; }

        [DispId(2)]
        string Dents { get; set; }

        [DispId(3)]
        bool IsBitewing { get; set; }

        [DispId(4)]
        int NombreSecteur { get; set; }

        [DispId(5)]
        int NombreRadio { get; set; }
    }
}
