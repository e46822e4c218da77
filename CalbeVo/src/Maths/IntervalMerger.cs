/*
 * Implements the interval algorithms behind IntervalExtensions. Merging copies the input, sorts it
 * by start with the comparer below and sweeps it once. Projection walks each interval of a against
 * the intervals of b that overlap it. It either clips those intervals or, in subtract mode, emits
 * the gaps they leave uncovered.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalbeVo.Maths
{
    internal static class IntervalFactory<T> where T : IComparable
    {
        internal static IEnumerable<Interval<T>> MergeOverlappingIntervals(IEnumerable<Interval<T>> intervals)
        {
            var list = intervals.ToList();
            list.Sort(new IntervalComparerByStartDate<Interval<T>, T>());
            return ManageOverlap(list);
        }

        private static IEnumerable<Interval<T>> ManageOverlap(IEnumerable<Interval<T>> intervals)
        {
            if (!intervals.Any())
                yield break;

            // i0 is the running merged interval. The list must be sorted by start, so any later
            // interval either extends i0 or begins after it. An interval whose start equals i0's
            // end is merged too, e.g. [1,4],[4,6],[8,9] gives [1,6],[8,9].
            Interval<T> i0 = intervals.First();
            intervals = intervals.Skip(1);

            foreach (Interval<T> i in intervals)
            {
                if (i.Start.CompareTo(i0.End) <= 0) // overlap between i0 & i
                {
                    if (i.End.CompareTo(i0.End) > 0)
                        i0 = Combine(i0, i);
                }
                else
                {
                    yield return i0;
                    i0 = i;
                }
            }
            yield return i0;
        }

        /// <summary>
        /// Called only when iSecond ends later, so the result spans from iFirst's start to
        /// iSecond's end.
        /// </summary>
        private static Interval<T> Combine(Interval<T> iFirst, Interval<T> iSecond)
        {
            if (iFirst.End.CompareTo(iSecond.End) > 1)
                return new Interval<T>(iFirst.Start, iFirst.End);
            return new Interval<T>(iFirst.Start, iSecond.End);
        }

        internal static IEnumerable<Interval<T>> Projection(IEnumerable<Interval<T>> a, IEnumerable<Interval<T>> b, bool invert = false)
        {
            foreach (var interval in a)
            {
                T i_start = interval.Start;
                T i_end = interval.End;
                if (invert)
                {
                    T cur = i_start;
                    // Filters b to the intervals overlapping [i_start, i_end] and sorts them by
                    // start; cur marks how far coverage reaches. For a=[0,10] and
                    // b=[2,4],[3,6],[8,12] this yields [0,2], advances cur to 4 and then 6, yields
                    // [6,8], and ends with cur at 12, so no tail is emitted.
                    foreach (var ra in b.Where(x => x.End.CompareTo(i_start) > 0 && x.Start.CompareTo(i_end) <= 0).OrderBy(x => x.Start))
                    {
                        if (ra.Start.CompareTo(cur) > 0)
                            yield return new Interval<T>(cur, ra.Start);
                        if (ra.End.CompareTo(cur) > 0)
                            cur = ra.End;
                    }
                    if (cur.CompareTo(i_end) < 0)
                        yield return new Interval<T>(cur, i_end);
                    continue;
                }
                // Clips each overlapping interval of b to [i_start, i_end], in b's own order, e.g.
                // a=[2,8] with b=[0,3],[5,10] gives [2,3],[5,8].
                foreach (var ra in b.Where(x => x.End.CompareTo(i_start) > 0 && x.Start.CompareTo(i_end) <= 0))
                {
                    yield return new Interval<T>(ra.Start.CompareTo(i_start) < 0 ? i_start : ra.Start, ra.End.CompareTo(i_end) < 0 ? ra.End : i_end);
                }
            }
        }
    }

    /// <summary>
    /// Orders intervals by start only. List.Sort is unstable, so intervals with equal starts keep
    /// no defined order.
    /// </summary>
    internal class IntervalComparerByStartDate<T, U> : IComparer<T>
        where T : Interval<U>
        where U : IComparable
    {
        public int Compare(T x, T y)
        {
            return x.Start.CompareTo(y.Start);
        }
    }
}
