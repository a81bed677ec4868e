/*
 * Serves process browser data through a single command entry point: ExecuteCommand matches the
 * operation id against two names and forwards the session, context entity and filters to a query
 * method, which asks ViewDataServiceFactory for view data of one type, ProcessViewData or
 * OrganizationProcessViewData.
 */
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ProcessBrowserComponent.ProcessBrowserViewDatas;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ProcessBrowserComponent.ProcessBrowserServices
{
    public class ProcessBrowserService : IModelService
    {
        /// <summary>
        /// Matching is exact and case-sensitive; any other id, null included, throws rather than
        /// returning a value.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData returnValue = null;

            if (operationId == "QueryProcessBrowserViewData")
            {
                returnValue = QueryProcessBrowserViewData(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryOrganizationProcessBrowserViewData")
            {
                returnValue = QueryOrganizationProcessBrowserViewData(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return returnValue;
        }

        public ViewData QueryProcessBrowserViewData(RiaSession session, object contextEntity, 
                                                    IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The type argument picks what is queried; the other arguments are passed as received,
            // apart from the fixed value 1.
            return ViewDataServiceFactory.QueryViewData<ProcessViewData>(
                session, contextEntity, 1, filter);
        }

        public ViewData QueryOrganizationProcessBrowserViewData(RiaSession session, object contextEntity,
                                                    IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            
            // Same call as the process query, differing only in the requested view data type.
            return ViewDataServiceFactory.QueryViewData<OrganizationProcessViewData>(
                session, contextEntity, 1, filter);
        }

    }
}
