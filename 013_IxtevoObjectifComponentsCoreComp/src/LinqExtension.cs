using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreCommon
{
    public static class LinqExtension
    {
        /// <summary>
        /// Gets a collection of elements based on a distinct/unique predicate function.
        /// </summary>
        /// <typeparam name="T">The type of elements to use in the final result collection</typeparam>
        /// <typeparam name="TKey">The type of the predicate used to compare if the <see cref="T"/> elements are distinct or not</typeparam>
        /// <param name="items">The <see cref="IEnumerable{T}"/> source collection to be filtered</param>
        /// <param name="predicate">The <see cref="Func{T,TKey}" /> used to compare each element using the <see cref="TKey"/> as a basis</param>
        /// <returns>Returns a <see cref="IEnumerable{T}"/> source collection grouped by a unique/distinct <see cref="Func{T,TKey}"/> predicate</returns>
        public static IEnumerable<T> DistinctBy<T, TKey>(this IEnumerable<T> items, Func<T, TKey> predicate)
        {
            // GroupBy keeps the order in which keys first appear, and First takes the earliest
            // item for each key. This means the result keeps the first occurrence of each
            // duplicate. A null key is grouped like any other key and does not throw.
            return items.GroupBy(predicate).Select(x => x.First());
        }

        /// <summary>
        /// Splits a list instance into multiple groups based on a chunk size parameter.
        /// </summary>
        /// <typeparam name="TItemType">The <see cref="IList{T}"/> source type.</typeparam>
        /// <param name="sourceCollection">The source collection to be splitted into multiple groups.</param>
        /// <param name="chunkSize">The chunk size that the <see cref="IList{T}"/> source collection will be extracted.</param>
        /// <returns>Returns a collection of <see cref="IList{T}"/> source collection chunks.</returns>
        public static IList<List<TItemType>> Slice<TItemType>(this List<TItemType> sourceCollection, int chunkSize)
        {
            IList<List<TItemType>> outList = new List<List<TItemType>>();
            // An empty source returns an empty list before chunkSize is checked, so an invalid
            // chunkSize passes without error on empty input.
            if (sourceCollection.Count == 0)
            {
                return outList;
            }

            if (chunkSize <= 0)
            {
                throw new ArgumentException("Length of the slice must be > 0.", "chunkSize");
            }

            for (var i = 0; i < sourceCollection.Count; i += chunkSize)
            {
                // The last chunk takes whatever is left. Ten items with a chunk size of 4 give
                // chunks of 4, 4 and 2. GetRange copies the items into new lists.
                outList.Add(sourceCollection.GetRange(i, Math.Min(chunkSize, sourceCollection.Count - i)));
            }

            return outList;
        }

        /// <summary>
        /// Adds a collection of elements to a <see cref="IEnumerable{T}"/> instance.
        /// </summary>
        /// <typeparam name="TItemType">The collection type to be used in the extension</typeparam>
        /// <param name="targetCollection">The target collection to be used as extension source.</param>
        /// <param name="sourceCollection">The source collection of items to be added.</param>
        public static void AddRange<TItemType>(this HashSet<TItemType> targetCollection, IEnumerable<TItemType> sourceCollection)
        {
            foreach(var item in sourceCollection)
            {
                // HashSet.Add skips items that are already present, so duplicates are dropped
                // without error.
                targetCollection.Add(item);
            }
        }
    }
}
