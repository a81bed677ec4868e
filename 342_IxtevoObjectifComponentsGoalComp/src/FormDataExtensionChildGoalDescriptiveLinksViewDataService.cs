/*
 * Builds a FormDataExtensionChildGoalDescriptiveLinksViewData by first filling the inherited
 * FormDataExtensionViewData fields through the base query, then attaching a nested
 * GoalDialogGoalDescriptiveLinksViewData for the goal that the source holds. The entity and
 * revision paths run in parallel: the live path tests for a Goal and the revision path for a
 * GoalRevision, and each hands the cast object to the factory to build the nested view. Because
 * the generic entity types are object, the cast alone decides whether any nested goal data is
 * loaded.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    using System.Collections;
    using GoalEntityWrapper;
    using GoalEntityWrapperRevisions;

	using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;

	public class FormDataExtensionChildGoalDescriptiveLinksViewDataService : EntityAndRevisionViewDataServiceBase<GoalViewDatas.FormDataExtensionChildGoalDescriptiveLinksViewData, object, object>
	{
		protected override void CopyFromEntity(RiaSession session, GoalViewDatas.FormDataExtensionChildGoalDescriptiveLinksViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			ViewDataServiceFactory.QueryBaseViewData<Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.FormDataExtensionViewData>(session, resultViewData, sourceEntity, entityType, depth, filter);
			int nextDepth = Math.Max(0, depth - 1);
			GoalEntityWrapper.Goal internalSourceEntity = null;
			if (sourceEntity != null)
			{
                // An as-cast yields null for a source that is not a Goal, so such sources fall
                // through to the initialization below instead of throwing.
                internalSourceEntity = sourceEntity as GoalEntityWrapper.Goal;
				if (internalSourceEntity != null)
				{
                    resultViewData.GoalDialogGoalDescriptiveLinksView =
                        ViewDataServiceFactory
                            .QueryViewData<
                                GoalViewDatas.GoalDialogGoalDescriptiveLinksViewData>(session, internalSourceEntity,
                                entityType, depth, filter);
                    // Returning here keeps the fallback below from overwriting the nested view
                    // that was just queried.
                    return;
                }
			}
            // Reached when the source is null or not a Goal; the nested view is initialized
            // against parentEntity instead of being queried from a goal.
            resultViewData.GoalDialogGoalDescriptiveLinksView =
                ViewDataServiceFactory
                    .InitViewData<
                        GoalViewDatas.GoalDialogGoalDescriptiveLinksViewData>(session, parentEntity, entityType,
                        depth, filter);
		}

        protected override void CopyFromEntityRevision(RiaSession session, GoalViewDatas.FormDataExtensionChildGoalDescriptiveLinksViewData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			ViewDataServiceFactory.QueryBaseViewData<Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.FormDataExtensionViewData>(session, resultViewData, sourceEntity, depth, filter);
			int nextDepth = Math.Max(0, depth - 1);
			GoalEntityWrapperRevisions.GoalRevision internalSourceEntity = null;
			if (sourceEntity != null)
			{
                // When the source is not a GoalRevision, GoalDialogGoalDescriptiveLinksView keeps
                // whatever value it already had, because this path has no initialization fallback.
                internalSourceEntity = sourceEntity as GoalEntityWrapperRevisions.GoalRevision;
				if (internalSourceEntity != null)
				{
                    resultViewData.GoalDialogGoalDescriptiveLinksView =
                        ViewDataServiceFactory.QueryViewData<GoalViewDatas.GoalDialogGoalDescriptiveLinksViewData>(session, internalSourceEntity, depth, filter);
                }
			}
		}
	}
}
