/*
 * Carries the single EntryResource held in Item.
 */
using ShortNoticeList.Model;

namespace ShortNoticeList.Message
{
    public class EntryResourceEditMessage
    {
        public EntryResource Item { get; set; }
    }
}
