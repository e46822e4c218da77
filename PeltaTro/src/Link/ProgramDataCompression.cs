using System;

namespace PeltaTro.Link
{
    /// <summary>
    /// Gives some feedback about the progression of the Archivage process.
    /// </summary>
    public class ProgramDataCompression
    {

        /// <summary>
        /// Compression Id
        /// </summary>
        public Guid CompressionId { get; set; }

        /// <summary>
        /// The number of bits already compressed.
        /// </summary>
        public long DataAlreadyProcessed_bits { get; set; }

        /// <summary>
        /// The total number of bits of data to compress.
        /// </summary>
        public long TotalDataToProcess_bits { get; set; }

        /// <summary>
        /// Moment where the compression process has started.
        /// </summary>
        public DateTime StartedAt_locale { get; set; }

        /// <summary>
        /// Moment where the compression process has finished.
        /// </summary>
        public DateTime? FinishedAt_locale { get; set; }

        /// <summary>
        /// Local file where the data is stored.
        /// </summary>
        public string FileName_localePath { get; set; }

        /// <summary>
        /// Number corresping to potential error encoutered during the process.
        /// </summary>
        public ECompressionError ErrorCode { get; set; }

        /// <summary>
        /// Error description
        /// </summary>
        public string ErrorMessage { get; set; }
    }
}
