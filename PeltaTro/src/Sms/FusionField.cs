using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using System.Security.Cryptography;

namespace PeltaTro.Sms
{
    /// <summary>
    /// A merge field that can be inserted into template text; Value is the token, Example shows a
    /// sample result.
    /// </summary>
    public class FusionField
    {
        public FusionField()
        {
        }
        /// <summary>
        /// A null source throws.
        /// </summary>
        public FusionField(FusionField fields)
        {
            Description = fields.Description;
            Value = fields.Value;
            Example = fields.Example;
        }
        /// <summary>
        /// Description du champ de fusion
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// valeur du champ de fusion
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Exemple de texte 
        /// </summary>
        public string Example { get; set; }

        /// <summary>
        /// Display text in pickers.
        /// </summary>
        public override string ToString()
        {
            return Description;
        }
    }
}
