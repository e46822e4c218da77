/*
 * Holds per-drug prescription figures. Its string fields default to empty rather than null, and
 * the treatment length is in days.
 */
namespace PeltaTro.Indicators
{




    public partial class PrescriptionStatistics: BaseModel
    {
        public string DrugName { get; set; } = "";
        public string DrugFamily { get; set; } = "";

        public string CodeCIP { get; set; } = "";

        public int TreatmentDurationDays { get; set; }

        public bool IsFromVidal { get; set; }



    }
}
