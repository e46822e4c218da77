namespace ShortNoticeList.Message
{
    /// <summary>
    /// Class OnEntryEditionFinishedArgs.
    /// </summary>
    public class OnEntryEditionFinishedArgs
    {
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="OnEntryEditionFinishedArgs"/> is success.
        /// </summary>
        /// <value><c>null</c> if [success] contains no value, <c>true</c> if [success]; otherwise, <c>false</c>.</value>
        public bool? Success { get; set; }
    }
}
