using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalServices
{
    /// <summary>
    /// Serves the locate-and-query operations. Each returns an EntityContextViewData whose context
    /// tree is rooted at the located entity, or null when no entity is found.
    /// </summary>
    public class GoalRequestService : IModelService
    {
        /// <summary>
        /// Create an ViewData of type EntityContextViewData that builds the Context-Tree.
        /// The context that is build has the root of the given goal (contextEntity).
        /// The contextEntity is expected to be a Goal or a GoalNode.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="contextEntity"></param>
        /// <param name="inputViewDatas"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public ViewData LocateGoalAndQueryContext(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            ElementLocatorViewData elementLocatorViewData = null;
            // Only the first input view data is examined. Any() throws if inputViewDatas is null.
            // An empty list, or a first item of another type, keeps the contextEntity passed in.
            if (inputViewDatas.Any())
            {
                elementLocatorViewData = inputViewDatas.ElementAt(0) as ElementLocatorViewData;
            }

            if (elementLocatorViewData != null)
            {
                // A locator replaces the caller's contextEntity even when the lookup yields null,
                // so a failed lookup returns null instead of falling back.
                contextEntity = LocateElementsServices.QueryEntity<Goal>(session, elementLocatorViewData);
            }

            if (contextEntity == null)
            {
                return null;
            }

            return ViewDataServiceFactory.QueryViewData<EntityContextViewData>(session, contextEntity);
        }

        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            ViewData result = null;

            // Ids must match exactly, case included. Any other id throws, so each new operation
            // needs its own branch here.
            if (operationId == "LocateGoalAndQueryContext")
            {
            	result = LocateGoalAndQueryContext(session, contextEntity, inputViewDatas, filter);
            }
			else if (operationId == "LocateStakeholderAndQueryContext")
			{
				result = LocateStakeholderAndQueryContext(session, contextEntity, inputViewDatas, filter);
			}
            else
            {
                throw new Exception(String.Format("Unknown operation id: {0}", operationId));
            }

            return result;
        }

        /// <summary>
        /// Create an ViewData of type EntityContextViewData that builds the Context-Tree.
        /// The context that is build has the root of the given stakeholder (contextEntity)
        /// The contextEntity  is expected to be a Stakeholder or a StakeholderNode.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="contextEntity"></param>
        /// <param name="inputViewDatas"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public ViewData LocateStakeholderAndQueryContext(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            ElementLocatorViewData elementLocatorViewData = null;
            // Same rule as for goals: only the first input counts, and empty input keeps
            // contextEntity.
            if (inputViewDatas.Any())
            {
                elementLocatorViewData = inputViewDatas.ElementAt(0) as ElementLocatorViewData;
            }

            if (elementLocatorViewData != null)
            {
                // Here the lookup is typed to Stakeholder. Its result replaces contextEntity even
                // when it is null.
                contextEntity = LocateElementsServices.QueryEntity<Stakeholder>(session, elementLocatorViewData);
            }

            if (contextEntity == null)
            {
                return null;
            }
            return ViewDataServiceFactory.QueryViewData<EntityContextViewData>(session, contextEntity);
        }
    }
}
