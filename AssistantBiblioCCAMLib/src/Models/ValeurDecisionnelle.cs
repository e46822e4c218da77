#pragma warning disable CA1812 // Avoid uninstantiated internal classes
using System.Collections.Generic;

namespace AssistantBiblioCCAMLib.Models
{
    /// <summary>
    /// Generic class to store decisional results : contains all needed informations to complete Dentitions and BookCCAM schema generation
    /// </summary>
    public class ValeurDecisionnelle
    {
        /// <summary>
        /// List of Criterias that was used to make the decision
        /// </summary>
        public List<Condition> Conditions { get; set; } = new List<Condition>();
        /// <summary>
        /// Indicate which procedure is made during this decisional process
        /// </summary>
        public Decision Acte { get; set; }
        /// <summary>
        /// List of procedures to add at the end of decisional process
        /// </summary>
        public List<RefActeComplementaire> ActesComplementaires { get; set; } = new List<RefActeComplementaire>();
        /// <summary>
        /// List of associated procedures which appears if criterias are meet
        /// </summary>
        public List<RefActeAssocie> ActesAssocies { get; set; } = new List<RefActeAssocie>();
        /// <summary>
        /// create a new instance of ValeurDecisionnelle containing same reference of objects
        /// </summary>
        /// <returns>new instance containing same reference of objects</returns>
        public ValeurDecisionnelle ShallowCopy()
        {
            // MemberwiseClone copies every field, so the copy shares the Conditions list and the
            // Acte object with this instance.
            return (ValeurDecisionnelle)this.MemberwiseClone();
        }

        /// <summary>
        /// create a complete copy of ValeurDecisionnelle
        /// </summary>
        /// <returns></returns>
        public ValeurDecisionnelle DeepCopy()
        {
            // Conditions and Acte stay shared with the source after this; only the two procedure
            // lists are rebuilt.
            ValeurDecisionnelle dec = this.ShallowCopy();
            // A fresh list is needed, otherwise adding to the copy would also add to the source
            // list it shares.
            dec.ActesComplementaires = new List<RefActeComplementaire>();
            ActesComplementaires.ForEach((comp) => { dec.ActesComplementaires.Add(comp.DeepCopy()); });
            dec.ActesAssocies = new List<RefActeAssocie>();
            ActesAssocies.ForEach((asso) => { dec.ActesAssocies.Add(asso.DeepCopy()); });
            return dec;
        }
    }
}
