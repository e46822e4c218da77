using System;

namespace PeltaTro.Helpers
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class WSFSchemaAttribute : Attribute
    {
        public virtual uint FieldCount { get; set; }
        public virtual uint[] KeyFields { get; set; } = { 1 };

        /// <summary>
        /// Only keys and fieldCount are stored; id, type and size are accepted but ignored. Key
        /// fields default to field 1.
        /// </summary>
        public WSFSchemaAttribute(uint id = 0, Type type = null, uint[] keys = null, uint fieldCount = 0, uint size = 0)
        {
            if (keys != null)
                KeyFields = keys;
            FieldCount = fieldCount;
        }
    }
}
