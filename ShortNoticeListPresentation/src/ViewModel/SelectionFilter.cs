/*
 * Holds an optional minimum and maximum duration, both in minutes.
 */
namespace ShortNoticeList.ViewModel
{
    public class SelectionFilter
    {

        public int? MinDuration_minute { get; set; }

        public int? MaxDuration_minute { get; set; }

    }

}
