/*
 * Fills a FormControlChildGoalDescriptiveLinksViewData from either a live entity or a revision by
 * handing the whole job to the base view-data query for FormControlLabeledViewData, so this view
 * carries only the labeled form-control fields. Both entity type arguments are object, so any
 * source object is accepted and passed through unchanged.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    using System.Collections;
	using GoalEntityWrapperRevisions;

	using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;

	public class FormControlChildGoalDescriptiveLinksViewDataService : EntityAndRevisionViewDataServiceBase<GoalViewDatas.FormControlChildGoalDescriptiveLinksViewData, object, object>
	{
		protected override void CopyFromEntity(RiaSession session, GoalViewDatas.FormControlChildGoalDescriptiveLinksViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// The live-entity path forwards entityType together with the session, result view,
			// source, depth and filter to the base query.
			ViewDataServiceFactory.QueryBaseViewData<Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.FormControlLabeledViewData>(session, resultViewData, sourceEntity, entityType, depth, filter);
			int nextDepth = Math.Max(0, depth - 1);
		}

		protected override void CopyFromEntityRevision(RiaSession session, GoalViewDatas.FormControlChildGoalDescriptiveLinksViewData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			// The revision overload has no entityType parameter, so the base query is called
			// through its overload without one.
			ViewDataServiceFactory.QueryBaseViewData<Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.FormControlLabeledViewData>(session, resultViewData, sourceEntity, depth, filter);
			int nextDepth = Math.Max(0, depth - 1);
        }
	}
}
