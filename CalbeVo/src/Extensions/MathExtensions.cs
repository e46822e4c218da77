/*
 * Finds the n-th smallest element of a list with quickselect, using one Lomuto partition step per
 * round, and builds a lower median on top of it. Selection reorders the list in place, while the
 * projected Median works on a new list of doubles and leaves its source untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace CalbeVo.Extensions
{
    public static class MathExtensions
    {
        /// <summary>
        /// With rnd, a random element from start to end-1 becomes the pivot. Elements no greater
        /// than the pivot gather on the left; for example, [3,1,2] with pivot 2 becomes [1,2,3] and
        /// returns 1.
        /// </summary>
        private static int Partition<T>(this IList<T> list, int start, int end,
            Random rnd = null) where T : IComparable<T>
        {
            if (rnd != null)
                list.Swap(end, rnd.Next(start, end));

            var pivot = list[end];
            var lastS1 = start - 1;

            for (var i = start; i < end; ++i)
            {
                if (list[i].CompareTo(pivot) <= 0)
                    list.Swap(i, ++lastS1);
            }
            list.Swap(end, ++lastS1);
            return lastS1;
        }

        public static T NthOrderStatistic<T>(this IList<T> list,
            int n, Random rnd = null) where T : IComparable<T>
        {
            return NthOrderStatistic(list, n, 0, list.Count - 1, rnd);
        }

        /// <summary>
        /// n is a zero-based index that must be within the list. Each round keeps only the side
        /// that holds n, and an empty list throws on the first read.
        /// </summary>
        private static T NthOrderStatistic<T>(this IList<T> list,
            int n, int start, int end, Random rnd) where T : IComparable<T>
        {
            while (true)
            {
                var pivotIndex = list.Partition(start, end, rnd);
                if (pivotIndex == n)
                    return list[pivotIndex];

                if (n < pivotIndex)
                    end = pivotIndex - 1;
                else
                    start = pivotIndex + 1;
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void Swap<T>(this IList<T> list, int i,
            int j) { if (i == j) return; var temp = list[i]; list[i] = list[j]; list[j] = temp; }

        /// <summary>
        /// For an even count this is the lower middle: four elements give index 1, the second
        /// smallest.
        /// </summary>
        public static T Median<T>(this IList<T> list) where T : IComparable<T>
        {
            return list.NthOrderStatistic((list.Count - 1) / 2);
        }

        public static double Median<T>(this IEnumerable<T> sequence,
            Func<T, double> getValue)
        {
            var list = sequence.Select(getValue).ToList();
            var mid = (list.Count - 1) / 2;
            return list.NthOrderStatistic(mid);
        }
    }
}
