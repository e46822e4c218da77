/*
 * Plain COM-visible data holder for one act returned by JCompoV3Manager.ShowAssistantRadio: act
 * code, teeth, bitewing flag, sector count and radiograph count, the last derived there from the
 * sector count.
 */
using System;
using System.Runtime.InteropServices;

namespace JCompoV3COM
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("1755E15F-19A4-40C9-BE91-6475E742DCBD")]
    [ComVisible(true)]
    [ProgId("JCompoV3COM.ActeRadioPatient")]
    public class ActeRadioPatient : IActeRadioPatient
    {
        public string CodeActe { get; set; }
        public string Dents { get; set; }
        public bool IsBitewing { get; set; }
        public int NombreSecteur { get; set; }
        public int NombreRadio { get; set; }

        public ActeRadioPatient()
        {
        }

    }
}
