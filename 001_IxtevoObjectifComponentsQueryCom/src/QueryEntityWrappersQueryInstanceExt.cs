/*
 * Extension methods that gather the dependencies linked to a query instance and wrap them, bound
 * to the given session, as QueryCommandItem or QueryPatternItem objects. The "Child" methods read
 * the instance's Dependencies collection, and the other two read its Servers collection. All four
 * keep only IDomainDependency entries whose SubtypeName equals the wrapper's full type name. Each
 * call returns a new list, empty when nothing matches.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers
{
    #region QueryInstance extensions

    [EntityWrapperExtension(typeof(QueryInstance))]
    public static class QueryEntityWrappersQueryInstanceExt
    {
        [ExtensionMethodWrapperType(typeof(QueryCommandItem))]
        [Subsets(typeof(IElement), "Dependencies")]
        public static IList<QueryCommandItem> GetChildQueryCommandItems( 
            this QueryInstance queryInstance,
            RiaSession session)
        {
            IList<QueryCommandItem> queryCommandItems = new List<QueryCommandItem>();
            
            // Reads Dependencies, not Servers. An entry whose SubtypeName is the QueryPatternItem
            // type name is left out here, because that comparison needs an exact string match.
            foreach (var childQueryCommandItem in queryInstance.Dependencies
                .OfType<IDomainDependency>()
                .Where(p =>p.SubtypeName == typeof(QueryCommandItem).FullName))
            {
                queryCommandItems.Add(new QueryCommandItem(session, childQueryCommandItem));
            }

            // Entries come back in the order of the source collection, and repeated entries are
            // wrapped again rather than merged.
            return queryCommandItems;
        }

        [ExtensionMethodWrapperType(typeof(QueryCommandItem))]
        [Subsets(typeof(IElement), "Servers")]
        public static IList<QueryCommandItem> GetQueryCommandItems(
            this QueryInstance queryInstance,
            RiaSession session)
        {
            IList<QueryCommandItem> queryCommandItems = new List<QueryCommandItem>();
            
            // Same filter as GetChildQueryCommandItems, but applied to Servers. A dependency held
            // in both collections therefore appears in both results.
            foreach (var queryCommandItem in queryInstance.Servers
                .OfType<IDomainDependency>()
                .Where(p =>p.SubtypeName == typeof(QueryCommandItem).FullName))
            {
                queryCommandItems.Add(new QueryCommandItem(session, queryCommandItem));
            }

            return queryCommandItems;
        }

        [ExtensionMethodWrapperType(typeof(QueryPatternItem))]
        [Subsets(typeof(IElement), "Dependencies")]
        public static IList<QueryPatternItem> GetChildQueryPatternItems(
            this QueryInstance queryInstance,
            RiaSession session)
        {
            IList<QueryPatternItem> queryPatternItems = new List<QueryPatternItem>();
            
            // Dependencies filtered on the QueryPatternItem type name. Entries that are not
            // IDomainDependency, or are null, are dropped by OfType before the name check.
            foreach (var childQueryPatternItem in queryInstance.Dependencies
                .OfType<IDomainDependency>()
                .Where(p =>p.SubtypeName == typeof(QueryPatternItem).FullName))
            {
                queryPatternItems.Add(new QueryPatternItem(session, childQueryPatternItem));
            }

            return queryPatternItems;
        }

        [ExtensionMethodWrapperType(typeof(QueryPatternItem))]
        [Subsets(typeof(IElement), "Servers")]
        public static IList<QueryPatternItem> GetQueryPatternItems(
            this QueryInstance queryInstance,
            RiaSession session)
        {
            IList<QueryPatternItem> queryPatternItems = new List<QueryPatternItem>();
            
            // Servers filtered on the QueryPatternItem type name.
            foreach (var queryPatternItem in queryInstance.Servers
                .OfType<IDomainDependency>()
                .Where(p =>p.SubtypeName == typeof(QueryPatternItem).FullName))
            {
                queryPatternItems.Add(new QueryPatternItem(session, queryPatternItem));
            }

            // A new list is returned on every call.
            return queryPatternItems;
        }
    }

    #endregion
}
