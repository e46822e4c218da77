/*
 * COM-visible data holder for one transfer line (invoice number, label, piece and amount), filled
 * from each detailEcritures tuple before OnValidateVirement is raised.
 */
using System;
using System.Runtime.InteropServices;

namespace JCompoV3COM
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("8DFDD64C-C9F9-4719-8196-10DBC4A127C1")]
    [ComVisible(true)]
    [ProgId("JCompoV3COM.VirementDetailTP")]
    public class VirementDetailTP : IVirementDetailTP
    {
        public Int32 NumeroFacture { get; set; }
        public String Libelle { get; set; }
        public String Piece { get; set; }
        public Int32 Montant { get; set; }
    }
}
