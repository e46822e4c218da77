/*
 * Describes a setting by a string default value and a stored type name. Type turns that name into
 * a System.Type, and Value converts DefaultValue to it with the same TypeDescriptor approach
 * Preference uses for its own string.
 */
using System;

namespace PeltaTro.Agenda.Web
{
    public class Setting
    {
        public Setting()
        {
            // Settings are displayable unless set otherwise.
            Displayable = true;
        }

        public int SettingId { get; set; }
        public JaSettings Definition { get; set; }
        public string Description { get; set; }
        public bool Displayable { get; set; }
        public string DefaultValue { get; set; }
        public string SerializedType { get; set; }

        public int SettingsChapterId { get; set; }
        public virtual SettingsChapter Chapter { get; set; }

        /// <summary>
        /// The setter stores FullName, for example "System.Int32" for int. Type.GetType resolves
        /// such an unqualified name only for types in mscorlib or the calling assembly, and returns
        /// null otherwise.
        /// </summary>
        public Type Type
        {
            //See Convert methods of the System.ComponentModel.TypeConverter base class.
            get
            {
                return Type.GetType(SerializedType);
            }
            set
            {
                SerializedType = value.FullName.ToString();
            }
        }

        public object Value
        {
            // Unlike Preference.Value, this has no cache and no try/catch, so each read converts
            // again and a bad DefaultValue or an unresolved Type throws.
            get { return System.ComponentModel.TypeDescriptor.GetConverter(Type).ConvertFrom(DefaultValue); }
        }
    }
}
