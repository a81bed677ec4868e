/*
 * Extension helpers that take a maximum or minimum over a sequence, returning a default instead of
 * throwing when the sequence is null or empty: 0.0 for doubles and default(DateTime), which is
 * DateTime.MinValue, for dates.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices
{
    public static class AgileEarnedValueServiceExtensions
    {
        public static double TryMax<TSource>(this IEnumerable<TSource> source, Func<TSource, double> selector)
        {
            // Enumerable.Max and Min throw on an empty sequence, so the Any check is what makes
            // the default path reachable.
            return source != null && source.Any() ? source.Max(selector) : 0.0;
        }

        public static DateTime TryMax<TSource>(this IEnumerable<TSource> source, Func<TSource, DateTime> selector)
        {
            return source != null && source.Any() ? source.Max(selector) : new DateTime();
        }

        public static DateTime TryMin<TSource>(this IEnumerable<TSource> source, Func<TSource, DateTime> selector)
        {
            return source != null && source.Any() ? source.Min(selector) : new DateTime();
        }
    }
}
