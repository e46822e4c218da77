using System;

namespace CalbeVo.Net
{
    /// <summary>
    /// Describe a REST API service
    /// </summary>
    public class ServiceDescription
    {
        /// <summary>
        /// The string must be an absolute URI; otherwise the Uri constructor throws.
        /// </summary>
        public ServiceDescription(string uri)
        {
            Uri = new Uri(uri);
        }
        /// <summary>
        /// URI endpoint of the service
        /// </summary>
        public Uri Uri { get; set; }
    }
}
