using PeltaTro.EntitySV;
using System;
using System.Linq;

namespace SuiviTPLib.Models
{
    /// <summary>
    /// A one-off or flat-rate payment carried by a transfer.
    /// </summary>
    public class PaiementPonctuelVM
    {
        /// <summary>
        /// Référence commune à tous les types de forfaits, rappel d'un extrait d'identification du flux
        /// </summary>
        public string OrganismeEmetteur { get; set; }

        public string CodePaiement { get; set; }

        /// <summary>
        /// Facture du retour qui porte le paiement
        /// </summary>
        public uint NumeroFacture { get; set; }

        /// <summary>
        /// Montant signé du virement qui porte le paiement
        /// </summary>
        public decimal MontantVirement { get; set; }

        /// <summary>
        /// Numéro de l'organisme payeur
        /// </summary>
        public string NumeroOrganisme { get; set; }

        public string LibellePaiement { get; set; }

        public decimal MontantPaiement { get; set; }

        public TypePeriodiciteSV Periode { get; set; }

        /// <summary>
        /// Date application du paiement
        /// </summary>
        public DateTime? DateDebut { get; set; }

        /// <summary>
        /// Date fin du paiement
        /// </summary>
        public DateTime? DateFin { get; set; }

        /// <summary>
        /// Uniquement en mode remboursement, rempli en back office
        /// </summary>
        public uint NombreFactures { get; set; }

        /// <summary>
        /// Libellé du virement
        /// </summary>
        public ReferenceVirement ReferenceVirement { get; set; }

        /// <summary>
        /// NIR adhérent que l'on destine l'AMO
        /// </summary>
        public string NIRDestinataire { get; set; }

        public string Commentaire { get; set; }

        public override string ToString()
        {
            // Column order must match HeaderExport. Periode, the dates, NombreFactures,
            // NIRDestinataire and Commentaire are left out. A null ReferenceVirement yields an
            // empty trailing field, not the five transfer columns.
            return string.Join(";", OrganismeEmetteur, CodePaiement, LibellePaiement, MontantPaiement, ReferenceVirement);
        }


        public static string HeaderExport
        {
            get
            {
                // Four payment columns followed by the five transfer columns.
                return "Organisme Emetteur;Code Paiement;Libellé;Montant Paiement;" + ReferenceVirement.HeaderExport;
            }
        }
    }
}
