/*
 * Property attribute holding an INI section and key, plus an optional default value and TypeV3
 * string; when omitted, those two optional parts are null.
 */
using System;

namespace PeltaTro {
	[AttributeUsage(AttributeTargets.Property)]
	public class FileIniConversionAttribute : Attribute {
		public FileIniConversionAttribute( string section, string key, object defaultValue = null, string typeV3 = null ) {
			SectionField			= section;
			KeyField				= key;
			DefaultValueField	= defaultValue;
			TypeV3Field			= typeV3;
		}

		public virtual string SectionField { get; set; }

		public virtual string KeyField { get; set; }

		public virtual object DefaultValueField { get; set; }

		public virtual string TypeV3Field { get; set; }
	}
}
