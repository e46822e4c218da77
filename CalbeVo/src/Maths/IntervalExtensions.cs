/*
 * Extension entry points for sequences of intervals: merging overlaps, intersecting one set with
 * another, subtracting one set from another and listing gaps. The first three defer to
 * IntervalFactory. Invert works alone and expects sorted, non-overlapping input such as Merge
 * produces.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalbeVo.Maths
{
    public static class IntervalExtensions
    {
        public static IEnumerable<Interval<T>> Merge<T>(this IEnumerable<Interval<T>> intervals) where T : IComparable
        {
            return IntervalFactory<T>.MergeOverlappingIntervals(intervals);
        }

        /// <summary>
        /// Clips the intervals of b to each interval of a.
        /// </summary>
        public static IEnumerable<Interval<T>> Projection<T>(this IEnumerable<Interval<T>> a, IEnumerable<Interval<T>> b) where T : IComparable
        {
            return IntervalFactory<T>.Projection(a, b, false);
        }

        /// <summary>
        /// Keeps the parts of each interval of a that no interval of b covers.
        /// </summary>
        public static IEnumerable<Interval<T>> MinusJoin<T>(this IEnumerable<Interval<T>> a, IEnumerable<Interval<T>> b) where T : IComparable
        {
            return IntervalFactory<T>.Projection(a, b, true);
        }

        /// <summary>
        /// Yields the gaps between consecutive intervals, e.g. [1,3],[5,7],[9,10] gives
        /// [3,5],[7,9]. Empty or single-item input yields nothing. The source is enumerated several
        /// times, so a lazy sequence is evaluated again each time.
        /// </summary>
        public static IEnumerable<Interval<T>> Invert<T>(this IEnumerable<Interval<T>> intervals) where T : IComparable
        {
            int count = intervals.Count();

            if (count > 1)
            {
                T start = intervals.First().End;
                foreach (var range in intervals.Skip(1))
                {
                    yield return new Interval<T>(start, range.Start);
                    start = range.End;
                }
            }
            else if (count == 1)
            {
                yield break;
            }
        }
    }
}
