/*
 * Splits a sequence of ids into consecutive blocks of at most idsPerBlock, keeping their order: 5
 * ids with idsPerBlock 2 give blocks of 2, 2 and 1. Empty input gives no blocks. idsPerBlock must
 * be positive.
 */
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Utils
{
    public static class QueryUtils
    {
        public static List<List<long>> GetIdBlocks(this IEnumerable<long> ids, 
            int idsPerBlock)
        {
            // The working list is a new copy, so the caller's collection is enumerated once and
            // left unchanged.
            var idCopy = ids.ToList();
            var blocks = new List<List<long>>();
            while (idCopy.Count > 0)
            {
                var quantity = System.Math.Min(idsPerBlock, idCopy.Count);
                blocks.Add(idCopy.GetRange(0, quantity));
                idCopy.RemoveRange(0, quantity);
            }

            return blocks;
        }
    }
}
