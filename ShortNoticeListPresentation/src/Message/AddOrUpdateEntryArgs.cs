using ShortNoticeList.Model;

namespace ShortNoticeList.Message
{
    /// <summary>
    /// Class AddOrUpdateEntryArgs.
    /// </summary>
    public class AddOrUpdateEntryArgs
    {
        /// <summary>
        /// Gets or sets the resource.
        /// </summary>
        /// <value>The resource.</value>
        public EntryResource Resource { get; set; }

        /// <summary>
        /// Gets or sets the response.
        /// </summary>
        /// <value>The response.</value>
        public DelegateAddOrUpdateEntryResponseEventHandler Response { get; set; }
    }




}
