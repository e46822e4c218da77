namespace ShortNoticeList.Message
{
    /// <summary>
    /// Class OnOpenUriArgs.
    /// </summary>
    public class OnOpenUriArgs : MessageBoxArgs
    {
        /// <summary>
        /// Gets or sets the URI.
        /// </summary>
        /// <value>The URI.</value>
        public string Uri { get; set; }
    }
}
