/*
 * Serves one command, QueryHistory, which turns a context entity into history view data.
 * ExecuteCommand matches the operation id and delegates to QueryHistory. QueryHistory unwraps a
 * domain entity wrapper to its instance and asks ViewDataServiceFactory for
 * ElementDialogHistoryDataViewData. The input view datas and filters are passed along but not
 * read.
 */
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices
{
    public class ElementHistoryService : IModelService
    {
        public ViewData QueryHistory(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            object entity = contextEntity;
            if (entity == null)
            {
                // A null context entity yields a null result instead of running a query.
                return null;
            }

            // A wrapper is replaced by the wrapped instance so the view data query receives the
            // domain object; other entities pass through unchanged.
            if (contextEntity is IDomainEntityWrapper canvasModelWrapper)
            {
                entity = canvasModelWrapper.GetInstance();
            }

            return ViewDataServiceFactory.QueryViewData<ElementDialogHistoryDataViewData>(session, entity);
        }

        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;
            if (operationId == "QueryHistory")
            {
                result = QueryHistory(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                // The id comparison is exact and case-sensitive, so an id such as queryhistory
                // lands here and throws.
                throw new Exception(string.Format("Unknown operation id: {0}", new object[]
                {
                    operationId
                }));
            }

            return result;
        }
    }
}
