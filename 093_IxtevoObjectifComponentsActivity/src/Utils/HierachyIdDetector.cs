/*
 * Parses a comma-separated id path into its ids and answers questions about it: the root id, how
 * many ids there are, the parent id, and prefixes of the path. The constructor checks and splits
 * the path once into an array that every member only reads, so an instance does not change after
 * it is built.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Utils
{
    public class HierachyIdDetector
    {
        private const char SEPARATOR = ',';

        private readonly string[] _hierachyIds;

        public long RootId
        {
            // Ids stay strings and are converted on each access, so a non-numeric id throws
            // FormatException here rather than in the constructor.
            get { return Convert.ToInt64(HierachyIds[0]); }
        }

        public int HierachicalIdCount
        {
            get { return HierachyIds.Length; }
        }

        public HierachyIdDetector(string hierachyIdPath)
        {
            if (string.IsNullOrEmpty(hierachyIdPath))
            {
                throw new ArgumentException("hierachyIdPath must not be null or empty.");
            }
            this._hierachyIds = GetHierachyIdsAsArray(hierachyIdPath);
        }
        private string[] HierachyIds
        {
            get { return this._hierachyIds; }
        }

        /// <summary>
        /// Split gives one more piece than there are ids, because the path ends with a separator,
        /// so the last piece is dropped: "1,5,9," gives 1, 5 and 9. A path without a comma throws,
        /// and "7," is the shortest path accepted.
        /// </summary>
        private static string[] GetHierachyIdsAsArray(string hierachyIdPath)
        {
            var split = hierachyIdPath.Split(SEPARATOR);
            if (split.Length < 2)
            {
                throw new Exception("hierachyIdPath must contain at least the root id.");
            }
            var array = new string[split.Length - 1];
            Array.Copy(split, array, split.Length - 1);
            return array;
        }

        /// <summary>
        /// Returns the first deep ids, each followed by a separator, so the result has the same
        /// trailing-separator form as the input: deep 2 on "1,5,9," gives "1,5,". A deep equal to
        /// the id count gives back every id.
        /// </summary>
        public string GetSubPath(uint deep)
        {
            if (deep < 1)
            {
                throw new ArgumentException("deep must not be 0.");
            }
            if (HierachyIds.Length < deep)
            {
                throw new Exception("Length of HierachyIdPath is smaller than deep.");
            }
            var ids = GetIdsFromLeft(deep);
            return BuildSubPathString(ids);
        }

        private string BuildSubPathString(IEnumerable<string> subIds)
        {
            var sb = new StringBuilder();
            foreach (var id in subIds)
            {
                sb.Append(string.Format("{0}{1}", id, SEPARATOR));
            }
            return sb.ToString();
        }

        private string[] GetIdsFromLeft(uint deep)
        {
            var subIds = new string[deep];
            Array.Copy(HierachyIds, subIds, deep);
            return subIds;
        }

        /// <summary>
        /// The second-to-last id: "1,5,9," gives 5, and a path holding only the root gives 0.
        /// </summary>
        public long GetParentId()
        {
            return GetId(HierachicalIdCount - 2);
        }
        
        private long GetId(int position)
        {
            if (position < 0)
            {
                return 0;
            }
            return Convert.ToInt64(HierachyIds[position]);
        }
    }
}
