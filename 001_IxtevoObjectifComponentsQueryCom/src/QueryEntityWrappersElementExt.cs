/*
 * Extension methods that find an element's client dependencies whose subtype name matches a query
 * wrapper type and wrap each one, bound to the given session, as a QueryCommandItem or
 * QueryPatternItem. Both methods scan the same Clients collection and differ only in the type name
 * they compare and the wrapper they build.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers
{
    #region IElement extensions

    [EntityWrapperExtension(typeof(IElement))]
    public static class QueryEntityWrappersElementExt
    {
        [ExtensionMethodWrapperType(typeof(QueryCommandItem))]
        [Subsets(typeof(IElement), "Clients"), ]
        public static IList<QueryCommandItem> GetClientQueryCommandItems(
            this IElement iElement, 
            RiaSession session)
        {
            IList<QueryCommandItem> queryCommandItems = new List<QueryCommandItem>();
            
            // OfType skips any client that is not an IDomainDependency, including null entries.
            // The match is an exact, case-sensitive comparison with the namespace-qualified type
            // name, so a subtype stored under a short name is not picked up.
            foreach (var queryCommandItem in iElement.Clients
                .OfType<IDomainDependency>()
                .Where(p =>p.SubtypeName == typeof(QueryCommandItem).FullName))
            {
                queryCommandItems.Add(new QueryCommandItem(session, queryCommandItem));
            }

            // Each call builds a new list in the order that Clients enumerates. When nothing
            // matches, the list is empty rather than null.
            return queryCommandItems;
        }

        [ExtensionMethodWrapperType(typeof(QueryPatternItem))]
        [Subsets(typeof(IElement), "Clients"), ]
        public static IList<QueryPatternItem> GetClientQueryPatternItems(
            this IElement iElement, 
            RiaSession session)
        {
            IList<QueryPatternItem> queryPatternItems = new List<QueryPatternItem>();
            
            // Same filter as above, keyed on the QueryPatternItem type name instead.
            foreach (var queryPatternItem in iElement.Clients
                .OfType<IDomainDependency>()
                .Where(p =>p.SubtypeName == typeof(QueryPatternItem).FullName))
            {
                queryPatternItems.Add(new QueryPatternItem(session, queryPatternItem));
            }

            return queryPatternItems;
        }
    }
    #endregion
}
