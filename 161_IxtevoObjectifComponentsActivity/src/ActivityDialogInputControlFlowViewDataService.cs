/*
 * Maps ControlFlow entities and revisions to the input-side dialog view, where the flow's other
 * end is its SourceActivity. The read paths copy relationship type, delay and loop-back flag, plus
 * the source activity's id, name and stereotype. CreateEntity makes a parent Activity the
 * TargetActivity, and CopyToEntity then fills the SourceActivity from the view data's id and
 * saves.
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
	public class ActivityDialogInputControlFlowViewDataService : EntityAndRevisionViewDataServiceBase<ActivityDialogInputControlFlowViewData, ControlFlow, ControlFlowRevision>
	{
		/// <summary>
		/// The source activity's name and stereotype are read only when SourceActivity is set. With
		/// no source entity, OwnerEntityId falls back to parentEntity's id and all flow fields keep
		/// their defaults.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, ActivityDialogInputControlFlowViewData resultViewData, object parentEntity, ControlFlow sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null && sourceEntity.SourceActivity != null)
			{
				resultViewData.SourceActivityName = sourceEntity.SourceActivity.Name;
				if (sourceEntity.SourceActivity.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.SourceActivity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.SourceActivity.StereoType.Name;
				}
			}
			if (sourceEntity != null)
			{
				resultViewData.RelationshipType = sourceEntity.RelationshipType;
				resultViewData.DelayDurationUnit = sourceEntity.DelayDurationUnit;
				resultViewData.DelayDuration = sourceEntity.DelayDuration;
				resultViewData.IsLoopBack = sourceEntity.IsLoopBack;
				if (sourceEntity.SourceActivity != null)
				{
					resultViewData.SourceActivityId = EntityService.GetEntityId(session, sourceEntity.SourceActivity);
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
		/// All scalar fields are copied first. SourceActivityId is then resolved to an Activity
		/// through EntityService.QueryEntity, and the entity is saved once at the end, so a caller
		/// must call CreateEntity or load the flow before this.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, ControlFlow targetEntity, ActivityDialogInputControlFlowViewData sourceViewData)
		{
			targetEntity.RelationshipType = sourceViewData.RelationshipType;
			targetEntity.DelayDurationUnit = sourceViewData.DelayDurationUnit;
			targetEntity.DelayDuration = sourceViewData.DelayDuration;
			targetEntity.SourceActivity = EntityService.QueryEntity<Activity>(session, sourceViewData.SourceActivityId);
			targetEntity.IsLoopBack = sourceViewData.IsLoopBack;
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Activity is tested before IElement, so an Activity parent always becomes the
		/// TargetActivity even if it also matches IElement. An IElement parent only takes ownership
		/// through AddItemToOwnedElements. A wrapper is unwrapped and the call repeats on the
		/// wrapped instance. Any other parent type returns null.
		/// </summary>
		protected override ControlFlow CreateEntity(RiaSession session, object parentEntity)
		{
			ControlFlow controlFlow = null;
			if (parentEntity is Activity)
			{
				Activity targetActivity = (Activity)parentEntity;
				controlFlow = new ControlFlow();
				controlFlow.TargetActivity = targetActivity;
			}
			else if (parentEntity is IElement)
			{
				IElement iElement = (IElement)parentEntity;
				controlFlow = new ControlFlow();
				iElement.AddItemToOwnedElements(controlFlow);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				controlFlow = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return controlFlow;
		}

		/// <summary>
		/// Works like CopyFromEntity on revision types, but never sets OwnerEntityId. The
		/// stereotype is read from the ActivityRevision as an IStereoTypeRevision.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, ActivityDialogInputControlFlowViewData resultViewData, object parentEntity, ControlFlowRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			ActivityRevision sourceActivity = ((sourceEntity != null) ? sourceEntity.SourceActivity : null);
			if (sourceActivity != null)
			{
				resultViewData.SourceActivityName = sourceActivity.Name;
				IStereoTypeRevision stereoType = sourceActivity.StereoType;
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
				if (sourceEntity.SourceActivity != null)
				{
					resultViewData.SourceActivityId = EntityService.GetEntityId(session, sourceEntity.SourceActivity);
				}
			}
		}
	}
}
