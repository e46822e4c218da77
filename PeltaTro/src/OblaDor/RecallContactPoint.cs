using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PeltaTro.OblaDor
{
    /// <summary>
    /// An actual contact made for one recall process, based on a ContactPoint.
    /// </summary>
    public class RecallContactPoint: BaseModel
    {
        public int RecallContactPointId { get; set; }
        /// <summary>
        /// Null until the message or call exists.
        /// </summary>
        public long? MessageId { get; set; } = null; // Also use for MessageId or CallId
        public EMedia Media { get; set; }
        public long MediaTemplateId { get; set; }
        /// <summary>
        /// A runtime object that is likely not stored, since it is an interface.
        /// </summary>
        public IMediaItem MediaItem { get; set; } = null;
        /// <summary>
        /// Local Time
        /// </summary>
        public DateTime SendAt_locale { get; set; }
        /// <summary>
        /// Local Time
        /// </summary>
        public DateTime? AcknoledgedAt_locale { get; set; }
        /// <summary>
        /// Contain error message if some happened during sending process
        /// </summary>
		public string ErrorMessage { get; set; }
 

         public int ContactPointId { get; set; }
        public ContactPoint ContactPoint { get; set; }

        public int RecallProcessId { get; set; }
        public RecallProcess RecallProcess { get; set; }
        /// <summary>
        /// Flags for media items still to be created or removed.
        /// </summary>
        public bool PendingMediaCreate { get; set; }
        public bool PendingMediaRemove { get; set; } = false;
    }
}
