using System;

namespace PeltaTro.Link
{
    /// <summary>
    /// Log the upload to the Neuronne of the stats
    /// </summary>
    public class StatsUpload : BaseModel
    {
        /// <summary>
        /// Stats id
        /// </summary>
        public int StatsUploadId { get; set; }

        /// <summary>
        /// The context of the stats uploaded. Auto or manual
        /// </summary>
        public EStatsUploadContext StatsContext { get; set; }

        /// <summary>
        /// Is the data sent to server
        /// </summary>
        public Nullable<bool> IsSucccess { get; set; }

        /// <summary>
        /// The error message
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Additional information using base64
        /// </summary>
        public string AdditionalInformation { get; set; }

        /// <summary>
        /// Serialized periodicity, formatted as `day;begin hour;end hour`
        /// </summary>
        public string TriggerPreference { get; set; }

        /// <summary>
        /// Process the serialized `TriggerPreference` into a Periodicity
        /// </summary>
        /// <returns></returns>
        public Periodicity GetPeriodicity()
        {
            // A null, empty or blank preference means no periodicity is configured, so the method
            // returns null.
            if (string.IsNullOrWhiteSpace(TriggerPreference))
            { return null; }

            // The value must be exactly "day;begin;end". Any other number of parts makes the
            // method return null.
            string[] trigger_preferences = TriggerPreference.Split(new char[] { ';' });
            if (trigger_preferences.Length != 3)
            {
                return null;
            }

            Periodicity periodicity = new Periodicity();
            int dayWeek;
            // -1 means no particular day. 0 to 6 map onto DayOfWeek, with Sunday as 0.
            if (!int.TryParse(trigger_preferences[0], out dayWeek) || dayWeek < -1 || dayWeek > 6)
            {
                return null;
            }
            // For -1, Frequency stays null.
            if (dayWeek >= 0)
            {
                periodicity.Frequency = (DayOfWeek)dayWeek;
            }
            Int32 begin_h;
            // Hours are whole numbers from 0 to 23. Minutes cannot be stored in this format.
            if (!Int32.TryParse(trigger_preferences[1], out begin_h) || begin_h < 0 || begin_h > 23)
            {
                return null;
            }
            else
            {
                periodicity.Begin_hour = TimeSpan.FromHours(begin_h);
            }
            Int32 end_h;
            if (!Int32.TryParse(trigger_preferences[2], out end_h) || end_h < 0 || end_h > 23)
            {
                return null;
            }
            else
            {
                periodicity.End_hour = TimeSpan.FromHours(end_h);
            }
            // A reversed window is swapped rather than rejected. Example: "1;22;8" gives Monday
            // 08:00 to 22:00.
            if (periodicity.End_hour < periodicity.Begin_hour)
            {
                TimeSpan tmp = periodicity.Begin_hour;
                periodicity.Begin_hour = periodicity.End_hour;
                periodicity.End_hour = tmp;
            }
            else if (periodicity.Begin_hour == periodicity.End_hour)
            {
                periodicity.End_hour = periodicity.End_hour.Add(TimeSpan.FromHours(1));
            }
            return periodicity;
        }

        /// <summary>
        /// Serialization of the given Periodicity into the `TriggerPreference` property.
        /// </summary>
        /// <param name="p"></param>
        public void SetPeriodicity(Periodicity p)
        {
            // A null argument leaves TriggerPreference unchanged; it does not clear it.
            if (p == null)
            {
                return;
            }
            // Hours are truncated to whole numbers. Example: Friday 9:30 to 17:00 is written as
            // "5;9;17", and a null day is written as -1.
            TriggerPreference = ((int)(p.Frequency.HasValue ? p.Frequency.Value : (DayOfWeek)(-1)) )+ ";" + ((int)p.Begin_hour.TotalHours).ToString() + ";" + ((int)p.End_hour.TotalHours).ToString();
        }
    }
}
