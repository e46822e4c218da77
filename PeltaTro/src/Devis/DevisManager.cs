/*
 * Two linked entities: a DevisInfo owns a collection of DevisPropositionInfo items. Each item
 * points back to its parent through DevisID and the DevisInfo reference.
 */
using System.Collections.Generic;

namespace PeltaTro.Devis
{
    public  class DevisInfo:BaseModel
    {
        public int DevisID { get; set; }
        public int PractitionerIndex { get; set; }
        public int PatientId { get; set; }
        public int DevisIndex { get; set; }
        public string Title { get; set; }

        public virtual ICollection<DevisPropositionInfo> PropositionsInfos { get; set; }
    }

    public class DevisPropositionInfo : BaseModel
    {
        public int PropositionID { get; set; }
        public int indexProposition { get; set; }
        public int DevisID { get; set; }
        /// <summary>
        /// Reference to the owning DevisInfo, whose key DevisID repeats as a plain value.
        /// </summary>
        public DevisInfo DevisInfo { get; set; }
        public string Title { get; set; }
    }


}
