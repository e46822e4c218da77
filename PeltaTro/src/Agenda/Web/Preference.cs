/*
 * Stores a per-user value for a Setting as a string and converts it on demand into an object of
 * that Setting's Type.
 */
using System;

namespace PeltaTro.Agenda.Web
{
    public class Preference : WebBaseModel
    {
        public int PreferenceId { get; set; }
        public int UserId { get; set; }
        public virtual User User { get; set; }
        public int SettingId { get; set; }
        public virtual Setting Setting { get; set; }
        public string SerializedValue { get; set; }

        private object _value;
        /// <summary>
        /// The getter converts SerializedValue with the TypeDescriptor converter for Setting.Type
        /// and caches the result. Any exception, including a null Setting, leaves _value null, so
        /// the next read tries the conversion again.
        /// </summary>
        public object Value
        {
            get
            {
                if (_value == null)
                {
                    try
                    {
                        _value = System.ComponentModel.TypeDescriptor.GetConverter(this.Setting.Type).ConvertFrom(SerializedValue);
                    }
                    catch (Exception)
                    {
                        _value = null;
                    }
                }
                return _value;
            }
            set
            {
                // Clearing SerializedValue keeps a stale string from standing beside the new
                // in-memory value.
                SerializedValue = null;
                _value = value;
            }
        }
    }
}
