/*
 * Holds a bank transfer's reference data. It renders the transfer as a semicolon-separated export
 * row whose five columns match HeaderExport in order, and the other export models append this row
 * to their own.
 */
using System;
using System.Linq;

namespace SuiviTPLib.Models
{
    public class ReferenceVirement
    {
        public string LibelleVirement { get; set; }
        public DateTime? DateEmissionVirement { get; set; }
        public string OrganismePayeur { get; set; }
        public string OrganismePayeurSansEspace { get; set; }
        public string OrganismePayeurNumero { get; set; }
        public decimal MontantVirementSigne { get; set; }
        public uint NumeroMandataire { get; set; }
        public uint NumeroFichierRsp { get; set; }
        public DateTime? DateReceptionVirement { get; set; }


        public override string ToString()
        {
            // A missing date gives an empty first column. The date and amount are formatted with
            // the current culture.
            return string.Join(";",
                DateEmissionVirement.HasValue ? DateEmissionVirement.Value.ToShortDateString() : "",
                LibelleVirement,
                MontantVirementSigne,
                OrganismePayeur,
                NumeroMandataire);
        }

        public static string HeaderExport
        {
            get
            {
                // The first column, labelled "Date Comptable", holds DateEmissionVirement.
                return "Date Comptable;Libelle Virement;Montant Virement;Organisme Payeur;Mandataire";
            }
        }
    }
}
