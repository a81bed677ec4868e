/*
 * Builds search result view data whose FoundItems collection is produced by the view data service
 * factory from a collection of elements. The depth and filter this method receives are handed to
 * that query unchanged.
 */
namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchViewDataServices;

using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using FullTextSearchComponent.FullTextSearchViewDatas;
using Ixtevo.Objectif.Components.EntityComponent;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

/// <summary>
/// The entity type is plain object, so any source can be passed in. FoundItems is the only field
/// this service fills.
/// </summary>
public class SearchResultViewDataService : EntityViewDataServiceBase<SearchResultViewData, object>
{
    protected override void CopyFromEntity(
        RiaSession session,
        SearchResultViewData resultViewData,
        object parentEntity,
        object sourceEntity,
        Type entityType,
        int depth,
        IEnumerable<Filter> filter)
    {
        var newDepth = Math.Max(0, depth - 1);

        IEnumerable<IElement> elements = new List<IElement>();
        resultViewData.FoundItems = ViewDataServiceFactory.QueryViewDataCollection<SearchItemViewData>(session, elements, depth, filter);
    }
}
