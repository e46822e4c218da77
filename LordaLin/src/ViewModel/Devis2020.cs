/*
 * Holds the data of a Devis2020 document. Devis2020 carries header texts, a signature image,
 * practitioner and patient identity, manufacturing and subcontracting choices, and three lists of
 * LigneDevis2020 rows: the main lines and two alternatives. Identity and date strings start as
 * fill-in patterns of dots, underscores or boxed cells, and they keep them until a caller assigns
 * a value. Each row keeps its amounts as nullable decimals and can be duplicated with ShallowCopy.
 */
using System.Collections.Generic;
using System.Drawing;
using LordaLin.Helpers;
using System.ComponentModel;

namespace LordaLin.ViewModel
{
    /// <summary>
    /// DataObjectAttribute marks the type for design-time data-source tools; it does not change any
    /// value.
    /// </summary>
    [DataObject]
    public class Devis2020
    {
        public string Title { get; set; }

        public string PropositionTitle { get; set; }

        public string CustomText { get; set; }

        public Image Signature { get; set; }

        public string RaisonSocialPraticien { get; set; }

        public string AdressePraticien { get; set; }

        public string CodePostalPraticien { get; set; }

        public string VillePraticien { get; set; }

        public string DescriptionTraitement { get; set; }


        /// <summary>
        /// These defaults make an unset field a visible blank rather than null; assigning null or
        /// an empty string removes the blank as well.
        /// </summary>
        public string NomPrenomPraticien { get; set; } = "..............................................................................................................";

        public string RPPSPraticien { get; set; } = "|_|_|_|_|_|_|_|_|_|_|_|";

        public string AdeliPraticien { get; set; } = "|_|_|_|_|_|_|_|_|_|";

        public string FINESSPraticien { get; set; } = "|_|_|_|_|_|_|_|_|_|_|_|_|_|";

        public string NomPrenomPatient { get; set; } = "..........................................................................";

        public string DateNaissancePatient { get; set; } = "___/___/______";

        public string NumSecuPatient { get; set; } = "|_| |_|_| |_|_| |_|_| |_|_|_| |_|_|_|   |_|_|";

        public string DateDevis { get; set; } = "___/___/______";

        public string DateValidite { get; set; } = "___/___/______";

        public string PaysFabrique { get; set; } = "...............................";

        public string PaysSousTraitance { get; set; } = "...............................";



        /// <summary>
        /// The flags are independent setters; nothing here keeps only one country choice true at a
        /// time, so callers must keep them consistent.
        /// </summary>
        public bool EstFabriqueFrance { get; set; }

        public bool EstFabriqueUE { get; set; }

        public bool EstFabriqueHorsUE { get; set; }
        
        /// <summary>
        /// AvecSousTraitance and SansSousTraitance are stored separately, so both can be true or
        /// both false unless the caller sets them as a pair.
        /// </summary>
        public bool AvecSousTraitance { get; set; }

        public bool SansSousTraitance { get; set; }

        public bool EstSousTraitanceFrance { get; set; }

        public bool EstSousTraitanceUE { get; set; }

        public bool EstSousTraitanceHorsUE { get; set; }

        /// <summary>
        /// Each list starts empty, so rows can be added at once; a setter can still replace it with
        /// another list.
        /// </summary>
        public List<LigneDevis2020> LignesDevis { get; set; } = new List<LigneDevis2020>();

        public List<LigneDevis2020> LignesAlternative100Sante { get; set; } = new List<LigneDevis2020>();

        public List<LigneDevis2020> LignesAlternativeModere { get; set; } = new List<LigneDevis2020>();
    }

    public class LigneDevis2020
    {
        public LigneDevis2020(int id)
        {
            ID = id;
        }

        /// <summary>
        /// Only the constructor sets this, so a row keeps the ID it was created with.
        /// </summary>
        public int ID { get; private set; }

        public int NumeroTraitement { get; set; }

        public string NumeroDents
        {
            get;
            set;
        }

        public string CodeActe { get; set; }

        public string Libelle { get; set; }

        public string Materiaux { get; set; }

        // Panier
        public string Panier { get; set; }

        // Base de calcul du secteur contratué (plafond Honoraire)
        public decimal? HonoraireLimite { get; set; }

        // Honoraire
        public decimal? Honoraire { get; set; }

        // (BS + C NPC)
        public decimal? BaseDeRemboursement { get; set; }

        // Montant AMO
        public decimal? MontantRembourseAMO { get; set; }

        // Montant reste à charge AMO
        public decimal? MontantNonRembourseAMO { get; set; }

        // Est réalisé par le practicien
        public bool EstRealiseParPraticien { get; set; }

        /// <summary>
        /// MemberwiseClone copies every field, ID included, so the copy has the same ID as its
        /// source; strings are immutable and amounts are values, so setting a property on one row
        /// leaves the other unchanged.
        /// </summary>
        public LigneDevis2020 ShallowCopy()
        {
            return (LigneDevis2020)this.MemberwiseClone();
        }
    }
}
