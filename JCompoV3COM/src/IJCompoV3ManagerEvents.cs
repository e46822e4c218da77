using System;
using System.Runtime.InteropServices;

namespace JCompoV3COM
{
    /// <summary>
    /// Evénements du manager vers l'hôte : virements TP validés et données du patient demandées
    /// par le questionnaire médical. Chaque nom est celui d'un event de JCompoV3Manager.
    /// </summary>
    [ComVisible(true)]
    [Guid("35e58ecb-8161-4e28-902c-272a23b6ff50")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IJCompoV3ManagerEvents
    {
        [DispId(1)]
        bool OnValidateVirement(IVirementTP[] arrayVirementsTP, Int32[] arrayPatients, Int32[] montantsParPatient, int banque);

        [DispId(2)]
        bool OnMedicamentPatient(UInt32 patientId, IntPtr handleWindow);

        [DispId(3)]
        bool OnAllergiePatient(UInt32 patientId, IntPtr handleWindow);

        [DispId(4)]
        string OnGetListeMedicamentsPatient(UInt32 patientId);

        [DispId(5)]
        string OnGetListeAllergiesPatient(UInt32 patientId);
    }
}
