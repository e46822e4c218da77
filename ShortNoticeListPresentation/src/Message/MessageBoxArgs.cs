namespace ShortNoticeList.Message
{
    /// <summary>
    /// Class MessageBoxArgs.
    /// </summary>
    public class MessageBoxArgs
    {
        /// <summary>
        /// Gets or sets the question.
        /// </summary>
        /// <value>The question.</value>
        public string Question { get; set; }

        /// <summary>
        /// Gets or sets the answer.
        /// </summary>
        /// <value>The answer.</value>
        public DelegateMessageBoxEventHandler Answer { get; set; }
    }
}
