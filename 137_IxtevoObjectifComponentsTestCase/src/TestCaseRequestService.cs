/*
 * Runs a model-service command chosen by operation id, and only one id is handled. That operation
 * finds the entity whose context to return: if the first input view data is an element locator, a
 * TestCase is queried through it and replaces the caller's context entity. A null entity gives a
 * null result, and any other entity is turned into entity-context view data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices
{
    public class TestCaseRequestService : IModelService
    {
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData res = null;
            switch (operationId)
            {
                case "LocateTestCaseAndQueryContext":
                    res = LocateTestCaseAndQueryContext(session, contextEntity, inputViewDatas, filter);
                    break;
                default:
                    // Unknown ids throw instead of returning null.
                    throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }
            return res;
        }

        public ViewData LocateTestCaseAndQueryContext(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ElementLocatorViewData elementLocatorViewData = null;
            // Only the first input is inspected; an empty sequence skips the lookup.
            if (inputViewDatas.Any())
            {
                // The cast yields null for any other view data type, so the caller's contextEntity
                // is kept.
                elementLocatorViewData = inputViewDatas.ElementAt(0) as ElementLocatorViewData;
            }

            if (elementLocatorViewData != null)
            {
                // The query result overwrites contextEntity even when it is null.
                contextEntity = LocateElementsServices.QueryEntity<TestCase>(session, elementLocatorViewData);
            }

            if (contextEntity == null) return null;

            return ViewDataServiceFactory.QueryViewData<EntityContextViewData>(session, contextEntity, 0);
        }
    }
}
