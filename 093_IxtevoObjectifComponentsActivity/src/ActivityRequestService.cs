/*
 * Runs one operation that finds an Activity through an optional element-locator view data, or
 * otherwise uses the caller's context entity, and returns that entity's context view data.
 * ExecuteCommand checks the operation id and hands the call to LocateActivityAndQueryContext.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices
{
    public class ActivityRequestService : IModelService
    {
        #region ExecuteCommand

        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity,
                                       IEnumerable<ViewData> inputViewDatas,
                                       IEnumerable<Filter> filter)
        {
            ViewData result = null;
            // Only this exact, case-sensitive id is handled; any other id, including null, throws.
            if (operationId == "LocateActivityAndQueryContext")
            {
                result = LocateActivityAndQueryContext(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return result;
        }

        #endregion

        #region LocateActivityAndQueryContext

		public ViewData LocateActivityAndQueryContext(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ElementLocatorViewData elementLocatorViewData = null;
            // Only the first input view data is inspected; if it is not a locator, the caller's
            // contextEntity is kept.
            if (inputViewDatas.Any())
            {
                elementLocatorViewData = inputViewDatas.ElementAt(0) as ElementLocatorViewData;
            }

            if (elementLocatorViewData != null)
            {
                // A locator's query result replaces contextEntity entirely, so a null result gives
                // a null return even when a context entity was passed in.
                contextEntity = LocateElementsServices.QueryEntity<Activity>(session, elementLocatorViewData);
            }

            if (contextEntity is null)
            {
                return null;
            }

            return ViewDataServiceFactory.QueryViewData<EntityContextViewData>(session, contextEntity, 0);
        }

        #endregion

    }
}
