/*
 * Maps ControlFlow entities and revisions to the output-side dialog view, where the flow's other
 * end is its TargetActivity. The read paths copy relationship type, delay and loop-back flag, plus
 * the target activity's id, name and stereotype. CreateEntity fixes a parent Activity as the
 * source, and CopyToEntity then fills the target from the view data and saves, so the two calls
 * run in that order for a new flow.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
	public class ActivityDialogOutputControlFlowViewDataService : EntityAndRevisionViewDataServiceBase<ActivityDialogOutputControlFlowViewData, ControlFlow, ControlFlowRevision>
	{
		/// <summary>
		/// Target name and stereotype are copied only when TargetActivity is set. If there is no
		/// source entity, only OwnerEntityId is filled, taken from parentEntity.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, ActivityDialogOutputControlFlowViewData resultViewData, object parentEntity, ControlFlow sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null && sourceEntity.TargetActivity != null)
			{
				resultViewData.TargetActivityName = sourceEntity.TargetActivity.Name;
				if (sourceEntity.TargetActivity.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.TargetActivity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.TargetActivity.StereoType.Name;
				}
			}
			if (sourceEntity != null)
			{
				resultViewData.RelationshipType = sourceEntity.RelationshipType;
				resultViewData.DelayDurationUnit = sourceEntity.DelayDurationUnit;
				resultViewData.DelayDuration = sourceEntity.DelayDuration;
				resultViewData.IsLoopBack = sourceEntity.IsLoopBack;
				if (sourceEntity.TargetActivity != null)
				{
					resultViewData.TargetActivityId = EntityService.GetEntityId(session, sourceEntity.TargetActivity);
				}
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		/// <summary>
		/// Scalar fields are written first. TargetActivityId is then looked up as an Activity, and
		/// one SaveOrUpdate at the end stores everything.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, ControlFlow targetEntity, ActivityDialogOutputControlFlowViewData sourceViewData)
		{
			targetEntity.RelationshipType = sourceViewData.RelationshipType;
			targetEntity.DelayDurationUnit = sourceViewData.DelayDurationUnit;
			targetEntity.DelayDuration = sourceViewData.DelayDuration;
			targetEntity.TargetActivity = EntityService.QueryEntity<Activity>(session, sourceViewData.TargetActivityId);
			targetEntity.IsLoopBack = sourceViewData.IsLoopBack;
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// An Activity parent is set as the source here, while CopyToEntity sets the target
		/// from TargetActivityId. An IElement parent only takes ownership.
		/// </summary>
		protected override ControlFlow CreateEntity(RiaSession session, object parentEntity)
		{
			ControlFlow controlFlow = null;
			// Activity is checked first, so a parent that is both an Activity and an IElement
			// becomes the SourceActivity and is not given ownership.
			if (parentEntity is Activity)
			{
				Activity sourceActivity = (Activity)parentEntity;
				controlFlow = new ControlFlow();
				controlFlow.SourceActivity = sourceActivity;
			}
			else if (parentEntity is IElement)
			{
				IElement iElement = (IElement)parentEntity;
				controlFlow = new ControlFlow();
				iElement.AddItemToOwnedElements(controlFlow);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// A wrapper is unwrapped and the call repeats on the wrapped instance. A parent
				// that matches none of the branches leaves controlFlow null.
				controlFlow = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return controlFlow;
		}

		/// <summary>
		/// Same mapping as CopyFromEntity on revision types, but OwnerEntityId is never set.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, ActivityDialogOutputControlFlowViewData resultViewData, object parentEntity, ControlFlowRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			ActivityRevision targetActivity = ((sourceEntity != null) ? sourceEntity.TargetActivity : null);
			if (targetActivity != null)
			{
				resultViewData.TargetActivityName = targetActivity.Name;
				IStereoTypeRevision stereoType = targetActivity.StereoType;
				if (stereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, stereoType);
					resultViewData.StereoTypeName = stereoType.Name;
				}
			}
			if (sourceEntity != null)
			{
				resultViewData.RelationshipType = sourceEntity.RelationshipType;
				resultViewData.DelayDurationUnit = sourceEntity.DelayDurationUnit;
				resultViewData.DelayDuration = sourceEntity.DelayDuration;
				resultViewData.IsLoopBack = sourceEntity.IsLoopBack;
				if (sourceEntity.TargetActivity != null)
				{
					resultViewData.TargetActivityId = EntityService.GetEntityId(session, sourceEntity.TargetActivity);
				}
			}
		}
	}
}
