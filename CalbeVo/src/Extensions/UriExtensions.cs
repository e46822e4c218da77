/*
 * Appends path segments to a URI's absolute text, trimming slashes so that each join has exactly
 * one.
 */
using System;
using System.Linq;

namespace CalbeVo.Extensions
{
    public static class UriExtensions
    {
        public static Uri Combine(this Uri uri, params string[] paths)
        {
            return new Uri(paths.Aggregate(uri.AbsoluteUri, (current, path) => $"{current.TrimEnd('/')}/{path.TrimStart('/')}"));
        }
    }
}
