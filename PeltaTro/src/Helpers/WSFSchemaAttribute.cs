using System;

namespace PeltaTro.Helpers
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class WSFSchemaAttribute : Attribute
    {
        public virtual uint FieldCount { get; set; }
        public virtual uint[] KeyFields { get; set; } = { 1 };

        /// <summary>
        /// Only keys and fieldCount are stored; index, uri, prefix, the sizes and the required
        /// replica version are accepted but ignored. Key fields default to field 1.
        /// </summary>
        public WSFSchemaAttribute(uint index = 0, Type uri = null, string prefix = null, uint usize = 0, uint tsize = 0, uint[] keys = null, uint fieldCount = 0, uint RequiredReplicaMajor = 0)
        {
            if (keys != null)
                KeyFields = keys;
            FieldCount = fieldCount;
        }
    }
}
