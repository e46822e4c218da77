/*
 * Stores assistant settings in two tables: one row keyed by a machine Guid for display and
 * insertion behaviour, and one row per practitioner for quote-related options.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace PeltaTro.AssistantCCAM.Settings 
{
    [Table("ACCAMSettings")]
    public class AssistantCCAMSettings : BaseModel
    {
        public int SettingsId { get; set; }

        public System.Guid MachineId { get; set; }

        public bool ConserveSelectionDents { get; set; }

        public bool InsertionAutomatique { get; set; }

        /// <summary>
        /// Defaults to true only for newly constructed instances; values loaded from storage
        /// replace it.
        /// </summary>
        public bool AjoutMultipleActeUnitaire { get; set; } = true;

        public bool SelectionDentsCumulative { get; set; } = true;
    }

    [Table("ACCAMPraticienSettings")]
    public class AssistantCCAMPraticienSettings : BaseModel
    {
        public int SettingsId { get; set; }

        public int PraticienId { get; set; }

        /// <summary>
        /// The _json properties keep serialized JSON as plain strings, so reading them requires
        /// deserializing.
        /// </summary>
        public string DevisAlternatives_json { get; set; }

        public string ListeActeCcamFactNonValider_json { get; set; }

        public string CustomTextForDevis { get; set; }

        public string PathForSignatureImage { get; set; }

        /// <summary>
        /// Defaults to true for a new settings row.
        /// </summary>
        public bool IsDevisExtraInfoSettingsToOpenAfterCreation { get; set; } = true;
    }
}
