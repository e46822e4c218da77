/*
 * Property-level attribute, at most one per property, tying the property to a schema field id, a
 * field type and a size that defaults to 0.
 */
using System;

namespace PeltaTro.Helpers
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class WSFSchemaConversionAttribute : Attribute
    {
        public virtual uint FieldId { get; set; }
        public virtual Type FieldType { get; set; }
        public virtual uint FieldSize { get; set; }

        public WSFSchemaConversionAttribute(uint id, Type type, uint size = 0)
        {
            FieldId = id;
            FieldType = type;
            FieldSize = size;
        }
    }
}
