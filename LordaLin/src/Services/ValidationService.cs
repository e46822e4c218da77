/*
 * Contract for validating a view model as a whole or by property name, plus rule flags and a
 * two-level severity.
 */
using System;
using System.ComponentModel.DataAnnotations;
using static LordaLin.Services.Severity;

namespace LordaLin.Services
{
    public interface IValidationService
    {
        bool Validate(object vmModel);
        bool Validate(object vmMode, string propertyName);
    }

    /// <summary>
    /// Each kind is its own bit, so rules combine with |; None, zero, means no check.
    /// </summary>
    [Flags]
    public enum ValidationKind
    {
        None = 0,
        NotNull = 1 << 0,
        NotEmpty = 1 << 1,
        Phone = 1 << 2,
        Email = 1 << 3,
        Min = 1 << 4,
        Max = 1 << 5,
        Equal = 1 << 6,
        RegEx = 1 << 7,
        Size = 1 << 8,
        DateTime = 1 << 9
    }

    public enum Severity
    {
        WARNING = 0,
        ERROR,
    }
}
