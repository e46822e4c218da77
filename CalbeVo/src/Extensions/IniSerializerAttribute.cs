using System;

namespace CalbeVo.Extensions
{
    /// <summary>
    /// Maps a property to a key of an ini section (or, for a dictionary keyed by string, to the
    /// whole section). A null section or key falls back to the type or property name;
    /// DefaultKeyFieldPattern keeps only the section keys that match it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IniSerializerAttribute : Attribute
    {
        public IniSerializerAttribute(string section, string key, object defaultValue = null, string defaultKeyFieldPattern = null)
        {
            SectionField = section;
            KeyField = key;
            DefaultValueField = defaultValue;
            DefaultKeyFieldPattern = defaultKeyFieldPattern;
        }

        public string SectionField { get; set; }

        public string KeyField { get; set; }

        public object DefaultValueField { get; set; }

        public string DefaultKeyFieldPattern { get; set; }
    }
}
