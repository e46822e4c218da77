/*
 * Class-level attribute, at most one per class, storing the string passed to its constructor as
 * SyncSourcePrefix.
 */
using System;

namespace PeltaTro.Helpers
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class RestSyncSourceRouteAttribute : Attribute
    {
        public virtual string SyncSourcePrefix { get; set; }

        public RestSyncSourceRouteAttribute(string uri)
        {
            SyncSourcePrefix = uri;
        }
    }
}
