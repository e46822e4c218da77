/*
 * Result of a cabinet-entries operation: the cabinet and user records, flags for what was created
 * or updated, and counts of praticien creations, deletions and activations.
 */
namespace PeltaTro.Agenda.Web.Procedures
{
    public class ManageCabinetEntries
    {
        public Cabinet Cabinet { get; set; }

        public User User { get; set; }

        public bool HasChanged { get; set; }
        public bool CabinetHasBeenCreated { get; set; }
        public bool CabinetHasBeenUpdated { get; set; }
        public bool UserHasBeenCreated { get; set; }
        public bool UserHasBeenUpdated { get; set; }

        public int NbPraticiensCreated { get; set; }
        public int NbPraticiensDeletions { get; set; }
        public int NbPraticiensActivations { get; set; }
    }
}
