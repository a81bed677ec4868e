/*
 * Builds ElementsWithDynamicHierarchicalQueriesViewData, whose ElementsWithQueries collection is
 * produced by ViewDataServiceFactory from a list of elements. Each item in the collection is typed
 * as ElementWithDynamicHierarchicalQueriesViewData, the view data that lists the queries available
 * for one element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Element = Ixtevo.Objectif.Components.EntityComponent.Entities.IElement;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
    public class ElementsWithDynamicHierarchicalQueriesViewDataService
        : EntityViewDataServiceBase<ElementsWithDynamicHierarchicalQueriesViewData, object>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            ElementsWithDynamicHierarchicalQueriesViewData resultViewData,
            object parentEntity,
            object sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            int nextDepth = Math.Max(0, depth - 1);
            IEnumerable<Element> elements = new List<Element>();
            // The element list built here is empty, so the factory is handed no elements. Depth is
            // passed as received rather than reduced.
            resultViewData.ElementsWithQueries = 
                ViewDataServiceFactory.QueryViewDataCollection<ElementWithDynamicHierarchicalQueriesViewData>(session, elements, depth, filter);
        }
    }
}
