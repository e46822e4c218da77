/*
 * Settings tied to a practitioner position, with these defaults: a 6 to 12 month interval spread
 * over 5 months, lost treated patients first, 2 missed appointments as the threshold, rates of 50
 * and 25 percent and a 15 minute mean duration.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PeltaTro.OblaDor
{
    public class RecallInitializerSettings : BaseModel
    {
        public int RecallInitializerSettingsId { get; set; }
        public int PractitionerPosition { get; set; }
        public int FromInterval_month { get; set; } = 6;
        public int ToInterval_month { get; set; } = 12;
        public int SpreadOver_month { get; set; } = 5;
        public bool LostTreatedPatientsComeFirst { get; set; } = true;
        public int MissedAppointementThreshold { get; set; } = 2;
        public int BetOnSuccess_percent { get; set; } = 50;
        public int FillsInRate_percent { get; set; } = 25;
        public int MeanAppointementDuration_min { get; set; } = 15;
    }
}
