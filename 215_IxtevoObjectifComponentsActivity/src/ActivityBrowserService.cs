/*
 * Exposes a single model-service operation, dispatching by operation id string from ExecuteCommand
 * to a query that has ViewDataServiceFactory build the activity browser view data.
 */
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityBrowserComponent.ActivityBrowserViewDatas;

namespace Ixtevo.Objectif.Components.ActivityBrowserComponent.ActivityBrowserServices;

public class ActivityBrowserService : IModelService
{
    public ViewData QueryActivityBrowserViewData(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
        // The result is whatever the factory builds for ActivityBrowserViewData from the session,
        // context entity and filters.
        return ViewDataServiceFactory.QueryViewData<ActivityBrowserViewData>(session, contextEntity, 1, filter);
    }

    #region Infrastructure
    public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter) 
    { 
            
        ViewData result = null;
        // Matching is exact and case-sensitive, so any other id, including null, reaches the
        // throw.
        if (operationId == "QueryActivityBrowserViewData")
        {
            result = QueryActivityBrowserViewData(session, contextEntity, inputViewDatas, filter);
        }
        else
        {
            // Callers get a plain Exception naming the rejected id rather than a null result.
            throw new System.Exception($"Unknown operation id: {operationId}");
        }
        return result;
    }
    #endregion
}
