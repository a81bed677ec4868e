/*
 * Orders connection infos by DistanceFromTopOrLeftMarginBound through two shared instances,
 * Ascending and Descending, that can be passed to any sort taking an IComparer.
 */
using System.Collections.Generic;

namespace Ixtevo.RiaFramework.RiaOrthogonalRouting
{
    internal class SortByConnectionInfo : IComparer<ConnectionInfo>
    {
        private bool _ascending = true;

        private SortByConnectionInfo(bool ascending)
        {
            _ascending = ascending;
        }

        public static readonly SortByConnectionInfo Ascending = new SortByConnectionInfo(true);

        public static readonly SortByConnectionInfo Descending = new SortByConnectionInfo(false);

        public int Compare(ConnectionInfo x, ConnectionInfo y)
        {
            // Equal distances return 0, so the sort decides the order of ties; for example,
            // distances 3 and 5 give -1 with Ascending and 1 with Descending.
            int c = 0;
            if (x.DistanceFromTopOrLeftMarginBound > y.DistanceFromTopOrLeftMarginBound)
            {
                c = _ascending ? 1 : -1;
            }
            else if (x.DistanceFromTopOrLeftMarginBound < y.DistanceFromTopOrLeftMarginBound)
            {
                c = _ascending ? -1 : 1;
            }

            return c;
        }
    }
}
