/*
 * COM class that the host can create by its ProgId. Because ClassInterfaceType is None, clients
 * reach it only through IVirementTP, whose properties it implements as plain storage.
 */
using System;
using System.Runtime.InteropServices;

namespace JCompoV3COM
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("b958931f-3905-4247-9d3c-49c50f6ca94c")]
    [ComVisible(true)]
    [ProgId("JCompoV3COM.VirementTP")]
    public class VirementTP : IVirementTP
    {
        public Int32 Montant { get; set; }
        public String Libelle { get; set; }
        public Int32 DateVirement { get; set; }
        public String Mutuelle { get; set; }
        public VirementDetailTP[] VirementDetail { get; set; }
    }
}
