/*
 * Declares two property attributes that carry validation metadata. VMPropertyValidationAttribute
 * names one ValidationKind with optional Value, Min, Max, RegEx and MaxCount settings.
 * ValidationTextAttribute pairs a ValidationKind with a message text.
 */
using System;

namespace LordaLin.Services
{
    [AttributeUsage(AttributeTargets.Property)]
    public class VMPropertyValidationAttribute : Attribute
    {
        public virtual ValidationKind CheckKind { get; set; }

        public object Value { get; set; }

        public object Max { get; set; }

        public object Min { get; set; }

        public string RegEx { get; set; }

        public int MaxCount { get; set; }

        public VMPropertyValidationAttribute(ValidationKind kind)
        { 
            CheckKind = kind;
        }
    }

    /// <summary>
    /// AllowMultiple lets one property carry several message attributes, for example one per
    /// ValidationKind.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class ValidationTextAttribute : Attribute
    {
        public ValidationKind Key { get; set; }

        public string ValidationText { get; set; }

        public ValidationTextAttribute(ValidationKind key, string validation)
        {
            Key = key;
            ValidationText = validation;
        }
    }
}
