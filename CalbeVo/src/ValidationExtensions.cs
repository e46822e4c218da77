/*
 * Chainable checks on a Validation that may be null. A passing check returns its input unchanged;
 * a failing one creates the Validation if needed and adds an error. A chain started from
 * Validate.Begin stays null when nothing fails, until Check turns it into an empty Validation, so
 * callers read Check().Errors. Each check adds at most one error.
 */
using System;
using System.Linq;

namespace CalbeVo
{
    public static class ValidationExtensions
    {
        // null test
        public static Validation IsNotNull<T>(this Validation validation, T theObject, string paramName) where T : class
        {
            if (theObject == null)
                return (validation ?? new Validation()).AddError(paramName, VTest.NOTNULL);
            return validation;
        }

        // positive test
        public static Validation IsPositive(this Validation validation, long value, string paramName)
        {
            // Zero passes; only negative values fail.
            if (value < 0)
                return (validation ?? new Validation()).AddError(paramName, VTest.INT_POSITIV);
            return validation;
        }

        // stictly positive test
        public static Validation IsStrictlyPositive(this Validation validation, long value, string paramName)
        {
            // Zero fails as well as negative values.
            if (value <= 0)
                return (validation ?? new Validation()).AddError(paramName, VTest.INT_SPOSITIV);
            return validation;
        }

        // not empty test
        public static Validation IsNotEmpty(this Validation validation, string value, string paramName)
        {
            if (string.IsNullOrEmpty(value))
                return (validation ?? new Validation()).AddError(paramName, VTest.NOTEMPTY);
            return validation;
        }

        // Min length test
        public static Validation MinLength(this Validation validation, string value, int min, string paramName)
        {
            // Null or empty always fails, even with min 0; 'abc' with min 4 fails.
            if (string.IsNullOrEmpty(value) || value.Length < min)
                return (validation ?? new Validation()).AddError(paramName, VTest.MINSIZE);
            return validation;
        }

        // Max length test
        public static Validation MaxLength(this Validation validation, string value, int max, string paramName)
        {
            // Null or empty always passes; 'abcdef' with max 5 fails.
            if (!string.IsNullOrEmpty(value) && value.Length > max)
                return (validation ?? new Validation()).AddError(paramName, VTest.MAXSIZE);
            return validation;
        }

        // array not empty test
        public static Validation ArrayNotEmpty<T>(this Validation validation, T[] input, string paramName)
        {
            // input must not be null; only a zero-length array fails.
            if (input.Length == 0)
                return (validation ?? new Validation()).AddError(paramName, VTest.ARRAY_NOT_EMPTY);
            return validation;
        }

        // array not contains nulls test
        public static Validation ArrayWithoutNulls<T>(this Validation validation, T[] input, string paramName)
        {
            // Stops at the first null, so several nulls still give a single error.
            foreach (var e in input)
                if (e == null)
                    return (validation ?? new Validation()).AddError(paramName, VTest.ARRAY_CONTAINS_NULLS);
            return validation;
        }

        // condition test
        public static Validation Condition<T>(this Validation validation, T value, ConditionOperation<T> conditionCriteria, bool byPassIfEmpty, string paramName)
        {
            // With byPassIfEmpty, null and whitespace-only strings skip the criterion; without it,
            // the criterion receives them too.
            if (byPassIfEmpty && value == null)
                return validation;
            if (byPassIfEmpty && value is string && string.IsNullOrWhiteSpace(value as string))
                return validation;
            if (!conditionCriteria(value))
                return (validation ?? new Validation()).AddError(paramName, VTest.CONDITION_FAILED);

            return validation;
        }

        // unique values of a array test
        public static Validation Unique<T>(this Validation validation, T[] input, UnicityComparison<T> compareCriteria, string paramName)
        {
            // Maps each element to its comparison key and compares the number of distinct keys
            // with the element count. Keys 1, 2, 2 form 2 groups against 3 elements, so the check
            // fails.
            if (input.
                Select(_i => compareCriteria(_i)). // define group
                GroupBy(gr => gr). // int IGrouping
                    Select(grId => grId). // IGrouping<int, int>
                    Count() != (input).Count()) // si doublons dans les intersection des groupes par
                return (validation ?? new Validation()).AddError(paramName, VTest.ARRAY_NOT_UNIQUE);

            return validation;
        }

        // end test
        public static Validation Check(this Validation validation)
        {
            // Ends a chain and guarantees a non-null Validation, which is empty when no check
            // failed.
            return validation ?? new Validation();
        }
    }
}
