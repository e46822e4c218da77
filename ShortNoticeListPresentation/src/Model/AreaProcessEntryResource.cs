/*
 * Holds one entry of an area process: its process id, its entry id and the Entry itself. It also
 * holds message ids, an answer, an order count and a status. The nullable and status properties
 * are written through the base Set method, while the ids and Entry are plain auto-properties.
 */
using PeltaTro.OblaDor;
using Cyvelix.WebApi.Client.Resources;

namespace ShortNoticeList.Model
{
    public class AreaProcessEntryResource : BaseResource
    {
        public int AreaProcessId { get; set; }

        public int EntryId { get; set; }
        public virtual EntryResource Entry { get; set; }

        private int? _nAskForMessageId;
        /// <summary>
        /// Null means no value has been recorded for this entry.
        /// </summary>
        public int? AskForMessageId
        {
            get { return _nAskForMessageId; }
            set { Set(ref _nAskForMessageId, value); }
        }

        private int? _nAskForMessageAnswer;
        public int? AskForMessageAnswer
        {
            get { return _nAskForMessageAnswer; }
            set { Set(ref _nAskForMessageAnswer, value); }
        }

        private int? _nProcessMessageId;
        public int? ProcessMessageId
        {
            get { return _nProcessMessageId; }
            set { Set(ref _nProcessMessageId, value); }
        }

        private int? _nOrderCountByArea;
        public int? OrderCountByArea
        {
            get { return _nOrderCountByArea; }
            set { Set(ref _nOrderCountByArea, value); }
        }

        private EAreaProcessEntryStatus _status;
        public EAreaProcessEntryStatus Status
        {
            get { return _status; }
            set { Set(ref _status, value); }
        }
    }
}
