/*
 * Class-level attribute, at most one per class, holding a meta replica file name set from its
 * constructor argument.
 */
using System;

namespace PeltaTro.Helpers
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class MetaReplicaNameAttribute : Attribute
    {
        public virtual string MetaRelicaFileName { get; set; }

        public MetaReplicaNameAttribute(string name)
        {
            MetaRelicaFileName = name;
        }
    }
}
