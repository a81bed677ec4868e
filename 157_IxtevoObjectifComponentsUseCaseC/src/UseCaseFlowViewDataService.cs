/*
 * Maps use-case flows between entities, revisions and view data, including each flow's steps and
 * nested alternative flows. Reading fills the scalar fields, carries the start and resume steps
 * both as uuids and as entity ids, and builds the child collections through
 * ViewDataServiceFactory, handing on grandchild counts when depth is 1. Writing resolves changed
 * start and resume step uuids to entity ids by searching the flow and then its parent flows,
 * copies the fields, saves the flow, and then saves the owned step and alternative flow lists.
 * Creation attaches a new flow to a use case, to a parent flow as an alternative flow, or to
 * another element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;
using Revisions = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using  Views = Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;


namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
	public class UseCaseFlowViewDataService : EntityAndRevisionViewDataServiceBase<Views.UseCaseFlowViewData, Entities.UseCaseFlow, Revisions.UseCaseFlowRevision>
	{
		protected override void CopyFromEntity(RiaSession session, Views.UseCaseFlowViewData resultViewData, object parentEntity,
			Entities.UseCaseFlow sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
		{
			int newDepth = Math.Max(0, depth - 1);
 
			// COPY INTERMEDIARY ID FIELD
			if (sourceEntity != null)
			{
				resultViewData.IntermediaryId = sourceEntity.Uuid;

				// THIS WAY DANGLING STARTSTEP IS IGNORED
				if (sourceEntity.StartStep != null)
				{
					// The step uuids let CopyToEntity spot a changed start or resume step by
					// comparing them with the stored step's Uuid.
					resultViewData.StartStepIntermediaryId = sourceEntity.StartStep.Uuid;
				}
				if (sourceEntity.ResumeStep != null)
				{
					resultViewData.ResumeStepIntermediaryId = sourceEntity.ResumeStep.Uuid;
				}
			}

			if (sourceEntity != null)
			{
				GrandChildCounts result = null;

				// Grandchild counts are fetched only at depth 1; at any other depth null is handed
				// to the collection queries.
				if (depth == 1)
				{
					EntityId resultEntityId = EntityService.GetEntityId(session, sourceEntity);
					result = GetGrandChildCounts(session, resultEntityId);
				}
				resultViewData.Name = sourceEntity.Name;
				resultViewData.StartCondition = sourceEntity.StartCondition;
				resultViewData.Position = sourceEntity.FlowPosition;

                if (sourceEntity.StartStep != null)
                {
                    resultViewData.StartStepId = EntityService.GetEntityId(session, sourceEntity.StartStep);
                }

				if (sourceEntity.ResumeStep != null)
				{
					resultViewData.ResumeStepId = EntityService.GetEntityId(session, sourceEntity.ResumeStep);
				}

				// GetItems narrows each collection by its property name and the filter; depth is
				// passed on unchanged.
				IEnumerable<Entities.UseCaseFlowStep> UseCaseFlowStepsItems = GetItems(session, sourceEntity.UseCaseFlowSteps, "UseCaseFlowSteps", filter);
				IEnumerable<Entities.UseCaseFlow> AlternativeUseCaseFlowsItems = GetItems(session, sourceEntity.AlternativeUseCaseFlows, "AlternativeUseCaseFlows", filter);

				resultViewData.UseCaseFlowSteps = ViewDataServiceFactory.QueryViewDataCollection<Views.UseCaseFlowStepViewData>(session, UseCaseFlowStepsItems, depth, filter, result);
				resultViewData.AlternativeUseCaseFlows = ViewDataServiceFactory.QueryViewDataCollection<Views.UseCaseFlowViewData>(session, AlternativeUseCaseFlowsItems, depth, filter, result);

				if (sourceEntity.Owner != null)
				{
					// OwnerEntityId is set only when the flow has an owner; with no entity, the
					// parent's id is used instead.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		protected override void CopyToEntity(RiaSession session, Entities.UseCaseFlow targetEntity, Views.UseCaseFlowViewData sourceViewData)
		{
			// The empty-string default is written into the caller's view data object as well as
			// the entity.
			if (sourceViewData.Name == null)
			{
				sourceViewData.Name = string.Empty;
			}

			// Guid.Empty means no step. Example: stored start step has uuid A and the view data
			// says B, so B is searched; if found, StartStepId becomes its id, and if not,
			// StartStepId is cleared. If both are A, the incoming StartStepId is used as is.
			Guid oldStartStepUuid = targetEntity.StartStep != null ? targetEntity.StartStep.Uuid : Guid.Empty;
			if (sourceViewData.StartStepIntermediaryId != oldStartStepUuid)
			{
				var flowStep = GetFlowStepByUuid(targetEntity, sourceViewData.StartStepIntermediaryId);
				if(flowStep != null)
					sourceViewData.StartStepId = EntityService.GetEntityId(session, flowStep);
				else
					sourceViewData.StartStepId = null;
			}

			Guid oldResumeStepUuid = targetEntity.ResumeStep != null ? targetEntity.ResumeStep.Uuid : Guid.Empty;
			// Same resolution as for the start step; an empty ResumeStepIntermediaryId against a
			// stored step clears ResumeStepId, since the lookup returns null for Guid.Empty.
			if (sourceViewData.ResumeStepIntermediaryId != oldResumeStepUuid)
			{
				var flowStep = GetFlowStepByUuid(targetEntity, sourceViewData.ResumeStepIntermediaryId);
				if(flowStep != null)
					sourceViewData.ResumeStepId = EntityService.GetEntityId(session, flowStep);
				else
					sourceViewData.ResumeStepId = null;
			}

			targetEntity.Name = sourceViewData.Name;
			// The step ids, resolved above or taken from the view data, are turned back into step
			// entities here.
			targetEntity.ResumeStep = EntityService.QueryEntity<Entities.UseCaseFlowStep>(session, sourceViewData.ResumeStepId);
			targetEntity.StartStep = EntityService.QueryEntity<Entities.UseCaseFlowStep>(session, sourceViewData.StartStepId);
			targetEntity.StartCondition = sourceViewData.StartCondition;
			targetEntity.FlowPosition = sourceViewData.Position;

			// The flow is saved before its owned lists are processed, so children are saved
			// against an already saved parent.
			session.SaveOrUpdate(targetEntity);

			ViewDataServiceFactory.SaveOwnedEntityList<Entities.UseCaseFlowStep, Views.UseCaseFlowStepViewData>(session, targetEntity,
				targetEntity.UseCaseFlowSteps, sourceViewData.UseCaseFlowSteps);

			ViewDataServiceFactory.SaveOwnedEntityList<Entities.UseCaseFlow, Views.UseCaseFlowViewData>(session, targetEntity,
				targetEntity.AlternativeUseCaseFlows, sourceViewData.AlternativeUseCaseFlows);
		}

		/// <summary>
		/// Looks in this flow's steps, then walks up ParentUseCaseFlow and returns the first step
		/// with the uuid. Example: alternative flow F2 with parent F1, where the uuid belongs to a
		/// step of F1; it is not found in F2, then found in F1. Guid.Empty, or no match anywhere in
		/// the chain, gives null.
		/// </summary>
		private Entities.UseCaseFlowStep GetFlowStepByUuid(Entities.UseCaseFlow sourceFlow, Guid flowStepUuid)
		{
			if (flowStepUuid == Guid.Empty)
				return null;

			Entities.UseCaseFlow currentFlow = sourceFlow;

			// Search step from child to parent
			while (currentFlow != null)
			{
				var flowSteps = currentFlow.UseCaseFlowSteps.FirstOrDefault(cur => cur.Uuid == flowStepUuid);
				if (flowSteps != null)
				{
					return flowSteps;
				}

				// Next iteration
				currentFlow = currentFlow.ParentUseCaseFlow;
			}

			return null;
		}

		protected override Entities.UseCaseFlow CreateEntity(RiaSession session, object parentEntity, Views.UseCaseFlowViewData sourceViewData)
		{
			Entities.UseCaseFlow result = CreateEntity(session, parentEntity);
			result.Name = string.Empty;
			result.StereoType = session.GetGlobalStereoTypeByType(typeof(Entities.UseCaseFlow));

			// The client-assigned IntermediaryId becomes the stored Uuid, which reads later return
			// as IntermediaryId.
			result.Uuid = sourceViewData.IntermediaryId;
			session.SaveOrUpdate(result);
			return result;
		}

		protected override Entities.UseCaseFlow CreateEntity(RiaSession session, object parentEntity)
		{
			Entities.UseCaseFlow result = null;

			// Parent kinds are tested in order and the first match wins; a UseCaseFlow parent
			// makes the new flow a child flow through ParentUseCaseFlow. If none matches, null is
			// returned.
			if (parentEntity is Entities.IUseCase)
			{
				Entities.IUseCase parent = (Entities.IUseCase)parentEntity;
				result = new Entities.UseCaseFlow();
				result.UseCase = parent;
			}
            else if (parentEntity is Entities.UseCaseFlow)
            {
                Entities.UseCaseFlow parent = (Entities.UseCaseFlow)parentEntity;
                result = new Entities.UseCaseFlow();
                result.ParentUseCaseFlow = parent;
            }
            else if (parentEntity is Entities.IElement)
			{
				Entities.IElement parent = (Entities.IElement)parentEntity;
				result = new Entities.UseCaseFlow();
				parent.AddItemToOwnedElements(result);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{ // parent is wrapper
				// Wrappers are unwrapped with GetInstance and the call recurses with the inner
				// instance.
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return result;
		}

		/// <summary>
		/// Mirrors CopyFromEntity for revisions, but builds child collections from revision items
		/// and sets no OwnerEntityId.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, Views.UseCaseFlowViewData resultViewData, object parentEntity, Revisions.UseCaseFlowRevision sourceEntity,
			Int32 depth, IEnumerable<Filter> filter)
		{
			int newDepth = Math.Max(0, depth - 1);

			// COPY INTERMEDIARY ID FIELD
			if (sourceEntity != null)
			{
				resultViewData.IntermediaryId = sourceEntity.Uuid;

				// THIS WAY DANGLING STARTSTEP IS IGNORED
				if (sourceEntity.StartStep != null)
				{
					resultViewData.StartStepIntermediaryId = sourceEntity.StartStep.Uuid;
				}
				if (sourceEntity.ResumeStep != null)
				{
					resultViewData.ResumeStepIntermediaryId = sourceEntity.ResumeStep.Uuid;
				}
			}

			if (sourceEntity != null)
			{
				GrandChildCounts result = null;

				if (depth == 1)
				{
					EntityId resultEntityId = EntityService.GetEntityId(session, sourceEntity);
					result = GetGrandChildCounts(session, resultEntityId);
				}
				resultViewData.Name = sourceEntity.Name;
				resultViewData.StartCondition = sourceEntity.StartCondition;
				resultViewData.Position = sourceEntity.FlowPosition;

                if (sourceEntity.StartStep != null)
                {
                    resultViewData.StartStepId = EntityService.GetEntityId(session, sourceEntity.StartStep);
                }

				if (sourceEntity.ResumeStep != null)
				{
					resultViewData.ResumeStepId = EntityService.GetEntityId(session, sourceEntity.ResumeStep);
				}

				IEnumerable<Revisions.UseCaseFlowStepRevision> UseCaseFlowStepsItems = GetItems(session, sourceEntity.UseCaseFlowSteps, "UseCaseFlowSteps", filter);
				IEnumerable<Revisions.UseCaseFlowRevision> AlternativeUseCaseFlowsItems = GetItems(session, sourceEntity.AlternativeUseCaseFlows, "AlternativeUseCaseFlows", filter);

				resultViewData.UseCaseFlowSteps = ViewDataServiceFactory.QueryViewDataCollection<Views.UseCaseFlowStepViewData>(session, UseCaseFlowStepsItems, depth, filter, result);
				resultViewData.AlternativeUseCaseFlows = ViewDataServiceFactory.QueryViewDataCollection<Views.UseCaseFlowViewData>(session, AlternativeUseCaseFlowsItems, depth, filter, result);
			}
		}

	}
}
