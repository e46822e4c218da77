/*
 * A data object for a printable handicap form, where unset values print as blanks to fill by hand.
 * The two dates are held as nullable DateTime values and exposed as display strings. Each of the
 * seven AdaptationPEC categories is stored once and then read back through four boolean
 * properties, one for each of the levels Aucune, Mineure, Moderee and Majeure. A template can then
 * tick one box per level. For each category at most one of its four flags is true at a time,
 * because they all compare the same stored value.
 */
using System;
using LordaLin.ViewModel.Handicap;

namespace LordaLin.Model
{
    /// <summary>
    /// DataObjectAttribute marks the class for design-time tools that list classes usable as data
    /// sources.
    /// </summary>
    [System.ComponentModel.DataObject]
    public class FormulaireHandicap
    {
        /// <summary>
        /// Null means the birth date is unknown, and DateNaissancePatient then prints the blank
        /// placeholder instead of a date.
        /// </summary>
        public DateTime? DateTNaissancePatient { get; set; }
        public string DateNaissancePatient
        {
            // ToShortDateString follows the current culture; for example, 5 March 1980 under fr-FR
            // prints as "05/03/1980". A null date prints the underscore placeholder, which matches
            // that day/month/year layout.
            get { return DateTNaissancePatient == null ? "___/___/______" : DateTNaissancePatient.Value.ToShortDateString(); }
        }
        /// <summary>
        /// Follows the same null-to-placeholder rule as the birth date, through
        /// DateCreationFormulaire.
        /// </summary>
        public DateTime? DateTCreationFormulaire { get; set; }
        public string DateCreationFormulaire
        {
            get { return DateTCreationFormulaire == null ? "___/___/______" : DateTCreationFormulaire.Value.ToShortDateString(); }
        }
        /// <summary>
        /// Starts as a dotted line, so a form with no name set still prints a line to write on.
        /// </summary>
        public string NomPrenomPatient { get; set; } = "..........................................................................";
        /// <summary>
        /// The seven assessed categories; each value is read back only through its four isPEC_*
        /// flags below.
        /// </summary>
        public AdaptationPEC PEC_Communication { get; set; }
        public AdaptationPEC PEC_ProceduresFacilitatrices { get; set; }
        public AdaptationPEC PEC_Cooperation { get; set; }
        public AdaptationPEC PEC_SanteGenerale { get; set; }
        public AdaptationPEC PEC_SanteBuccoDentaire { get; set; }
        public AdaptationPEC PEC_Autonomie { get; set; }
        public AdaptationPEC PEC_GestionMedicoAdministrative { get; set; }
        /// <summary>
        /// Each flag is true only when the category holds exactly that level. If the enum value is
        /// none of the four levels, all four flags are false.
        /// </summary>
        public bool isPEC_Communication_Aucune { get { return PEC_Communication == AdaptationPEC.Aucune; } }
        public bool isPEC_Communication_Mineure { get { return PEC_Communication == AdaptationPEC.Mineure; } }
        public bool isPEC_Communication_Moderee { get { return PEC_Communication == AdaptationPEC.Moderee; } }
        public bool isPEC_Communication_Majeure { get { return PEC_Communication == AdaptationPEC.Majeure; } }
        public bool isPEC_ProceduresFacilitatrices_Aucune { get { return PEC_ProceduresFacilitatrices == AdaptationPEC.Aucune; } }
        public bool isPEC_ProceduresFacilitatrices_Mineure { get { return PEC_ProceduresFacilitatrices == AdaptationPEC.Mineure; } }
        public bool isPEC_ProceduresFacilitatrices_Moderee { get { return PEC_ProceduresFacilitatrices == AdaptationPEC.Moderee; } }
        public bool isPEC_ProceduresFacilitatrices_Majeure { get { return PEC_ProceduresFacilitatrices == AdaptationPEC.Majeure; } }
        public bool isPEC_Cooperation_Aucune { get { return PEC_Cooperation == AdaptationPEC.Aucune; } }
        public bool isPEC_Cooperation_Mineure { get { return PEC_Cooperation == AdaptationPEC.Mineure; } }
        public bool isPEC_Cooperation_Moderee { get { return PEC_Cooperation == AdaptationPEC.Moderee; } }
        public bool isPEC_Cooperation_Majeure { get { return PEC_Cooperation == AdaptationPEC.Majeure; } }

        /// <summary>
        /// The same four-flag pattern, for general health.
        /// </summary>
        public bool isPEC_SanteGenerale_Aucune { get { return PEC_SanteGenerale == AdaptationPEC.Aucune; } }
        public bool isPEC_SanteGenerale_Mineure { get { return PEC_SanteGenerale == AdaptationPEC.Mineure; } }
        public bool isPEC_SanteGenerale_Moderee { get { return PEC_SanteGenerale == AdaptationPEC.Moderee; } }
        public bool isPEC_SanteGenerale_Majeure { get { return PEC_SanteGenerale == AdaptationPEC.Majeure; } }
        public bool isPEC_SanteBuccoDentaire_Aucune { get { return PEC_SanteBuccoDentaire == AdaptationPEC.Aucune; } }
        public bool isPEC_SanteBuccoDentaire_Mineure { get { return PEC_SanteBuccoDentaire == AdaptationPEC.Mineure; } }
        public bool isPEC_SanteBuccoDentaire_Moderee { get { return PEC_SanteBuccoDentaire == AdaptationPEC.Moderee; } }
        public bool isPEC_SanteBuccoDentaire_Majeure { get { return PEC_SanteBuccoDentaire == AdaptationPEC.Majeure; } }
        public bool isPEC_Autonomie_Aucune { get { return PEC_Autonomie == AdaptationPEC.Aucune; } }
        public bool isPEC_Autonomie_Mineure { get { return PEC_Autonomie == AdaptationPEC.Mineure; } }
        public bool isPEC_Autonomie_Moderee { get { return PEC_Autonomie == AdaptationPEC.Moderee; } }
        public bool isPEC_Autonomie_Majeure { get { return PEC_Autonomie == AdaptationPEC.Majeure; } }
        /// <summary>
        /// The last category, with the same four level flags.
        /// </summary>
        public bool isPEC_GestionMedicoAdministrative_Aucune { get { return PEC_GestionMedicoAdministrative == AdaptationPEC.Aucune; } }
        public bool isPEC_GestionMedicoAdministrative_Mineure { get { return PEC_GestionMedicoAdministrative == AdaptationPEC.Mineure; } }
        public bool isPEC_GestionMedicoAdministrative_Moderee { get { return PEC_GestionMedicoAdministrative == AdaptationPEC.Moderee; } }
        public bool isPEC_GestionMedicoAdministrative_Majeure { get { return PEC_GestionMedicoAdministrative == AdaptationPEC.Majeure; } }
    }
}
