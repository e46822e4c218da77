using System;

namespace ShortNoticeList
{
    /// <summary>
    /// Configuration d'accès aux ressource de l'application
    /// </summary>
    public static class Configuration
    {
        /// <summary>
        /// Url du proxy global
        /// </summary>
        public static Uri ShortNoticeListUri
        {
            // Null until assigned; the getter supplies no default and performs no check.
            get;
            set;
        }
    }
}
