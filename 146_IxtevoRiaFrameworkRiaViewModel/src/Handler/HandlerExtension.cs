/*
 * Adds an extension that is true only when a sequence has elements and every element satisfies the
 * predicate.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.RiaFramework.RiaViewModel.Handler
{
    public static class HandlerExtension
    {
        public static bool AllAtLeastOne<TSource>(this IEnumerable<TSource> collection, Func<TSource, bool> predicate)
        {
            return collection.Count() > 0 && collection.All(predicate);
        }
    }
}
