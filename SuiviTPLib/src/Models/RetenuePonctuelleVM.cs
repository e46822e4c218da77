/*
 * Holds one withholding and renders it as an export row. ToString and HeaderExport list their
 * columns in the same order, each ending with the transfer's columns.
 */
using PeltaTro.EntitySV;
using System.Linq;

namespace SuiviTPLib.Models
{
    public class RetenuePonctuelleVM
    {
        public string ReferenceDette { get; set; }
        public NatureOppositionDetteSV NatureDette { get; set; }
        public NatureOpeRecuperationSV NatureOperation { get; set; }
        public decimal MontantRetenue { get; set; }
        public ReferenceVirement ReferenceVirement { get; set; }
        public string OrganismeEmetteur { get; set; }
        public string Commentaire { get; set; }
        public uint NumeroFacture { get; set; }

        public override string ToString()
        {
            // NatureOperation is written by its enum name, and a null ReferenceVirement gives one
            // empty field instead of five.
            return string.Join(";", ReferenceDette, NatureOperation, MontantRetenue, OrganismeEmetteur, ReferenceVirement);
        }


        public static string HeaderExport
        {
            get
            {
                // Four own columns plus five from ReferenceVirement make nine, which matches
                // ToString only when ReferenceVirement is set.
                return "Référence Dette;Nature Opération;Montant;Organisme AMO;" + ReferenceVirement.HeaderExport;
            }
        }
    }
}
