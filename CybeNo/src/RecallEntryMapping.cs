/*
 * Maps a RecallEntry to a flat view model by copying and renaming its properties.
 */
using PeltaTro.OblaDor;

namespace CybeNo
{
    public class RecallEntryViewModel
    {
        private int Cab { get; set; }
        public System.DateTime RecallStartDate { get; set; }
        public int Duration { get; set; }
        public string Note { get; set; }
        public int ColorId { get; set; }
        public int PatientId { get; set; }

    }
    public static class RecallEntryExtensions
    {
        /// <summary>
        /// Sets PatientId from ExternalId, ColorId from Color, Duration from Duration_minute and
        /// RecallStartDate from RecallDate_locale. Cab keeps its default of 0. Calling this on a
        /// null entry throws NullReferenceException.
        /// </summary>
        public static RecallEntryViewModel ToViewModel(this RecallEntry entry)
        {
            return new RecallEntryViewModel
            {
                PatientId = entry.ExternalId,
                ColorId = entry.Color,
                Duration = entry.Duration_minute,
                Note = entry.Note,
                RecallStartDate = entry.RecallDate_locale

            };
        }
    }
}
