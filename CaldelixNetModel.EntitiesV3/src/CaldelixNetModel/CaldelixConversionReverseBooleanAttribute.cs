/*
 * Attribute holding the values that a property's true, false and missing states map to, stored as
 * plain objects.
 */
using System;

namespace PeltaTro
{
    [AttributeUsage(AttributeTargets.Property)]
    public class CaldelixConversionReverseBooleanAttribute : Attribute
    {
        #region Public properties
        public virtual object TrueValue
        {
            get; set;
        }

        public virtual object FalseValue
        {
            get;set;
        }

        public virtual object NoValue
        {
            get;set;
        }
        #endregion //Public properties

        /// <summary>
        /// Sets all three values to empty strings, while the other constructor leaves NoValue null
        /// when it is omitted.
        /// </summary>
        public CaldelixConversionReverseBooleanAttribute()
        {
            TrueValue = "";
            FalseValue = "";
            NoValue = "";
        }

        public CaldelixConversionReverseBooleanAttribute(object trueValue, object falseValue, object noValue = null)
        {
            TrueValue = trueValue;
            FalseValue = falseValue;
            NoValue = noValue;
        }
    }
}
