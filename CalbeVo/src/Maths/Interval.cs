/*
 * Holds a pair of comparable bounds and swaps them at construction if needed, so Start never
 * compares greater than End; null bounds are rejected.
 */
using System;
using System.Diagnostics;

namespace CalbeVo.Maths
{
    [DebuggerDisplay("Start = {Start} ; End = {End}")]
    public class Interval<T> where T : IComparable
    {
        public Interval(T start, T end)
        {
            // For a value-type T these checks are always false, so only reference-type bounds can
            // raise this exception.
            if (start == null || end == null)
            {
                throw new ArgumentException("Les bornes doivent être définies");
            }

            var compareResult = start.CompareTo(end);
            if (compareResult > 0)
            {
                this.Start = end;
                this.End = start;
            }
            else
            {
                this.Start = start;
                this.End = end;
            }
        }

        public T Start { get; internal set; }
        public T End { get; internal set; }
    }
}
