/*
 * Maps transition entities and their revisions to link view data and back. Both copy-from methods
 * turn each related object present (stereotype, event type, source and target state with their
 * stereotypes) into an id plus name pair, then build guard and action view data collections
 * through ViewDataServiceFactory with the same depth and filter. CopyToEntity writes the name and
 * both endpoint states back and saves through the session. The three-argument CreateEntity first
 * calls the two-argument overload to attach a new transition to its parent, then sets the global
 * transition stereotype, the name and the endpoints.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDataServices
{
    /// <summary>
    /// Service class to create and initialize the view data instance 'ProcessStateMachineTransitionLinkSemanticViewData'.
    /// </summary>
    public class ProcessStateMachineTransitionLinkSemanticViewDataService : EntityAndRevisionViewDataServiceBase<ProcessStateMachineTransitionLinkSemanticViewData, ITransitionType, ITransitionTypeRevision>
	{

        /// <summary>
        /// Creates the view data instance, sets priperties from the entity.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="resultViewData">The view data instance to fill.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="sourceEntity">The source entity.</param>
        /// <param name="entityType">Explicit source entity type if source entity is null.</param>
        /// <param name="depth">The depth.</param>
        /// <param name="filter">The filter.</param>
        protected override void CopyFromEntity(RiaSession session, ProcessStateMachineTransitionLinkSemanticViewData resultViewData, object parentEntity, ITransitionType sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Both start as empty lists so that, with no source entity, the collection queries at
			// the end of the method get an empty input rather than null.
			IEnumerable<IStateMachineGuard> vieDatasGuards = new List<IStateMachineGuard>();
			IEnumerable<IStateMachineAction> viewDatasActions = new List<IStateMachineAction>();

			if (sourceEntity != null)
			{
				// The entity's own guard and action collections are handed to the collection
				// queries as they are.
				vieDatasGuards = sourceEntity.Guards;
				viewDatasActions = sourceEntity.Actions;
			}

            // Only when a source entity exists are the scalar and link properties copied.
            if (sourceEntity != null)
            {
				// Set view data specific properties manually:
				if (depth == 1)
				{
					// The entity id is looked up and passed to the base class's
					// GetGrandChildCounts only when depth equals 1.
					var childId = EntityService.GetEntityId(session, sourceEntity);
					base.GetGrandChildCounts(session, childId);
				}
				// Each related object below is copied only when it is present, so a missing link
				// leaves its id and name properties untouched; for example, a target state without
				// a stereotype sets TargetStateId and TargetStateName but neither TargetStereoType
				// property.
				resultViewData.TransitionTypeName = sourceEntity.Name;
				if (sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
				}
				if (sourceEntity.EventType != null)
				{
					resultViewData.EventTypeId = EntityService.GetEntityId(session, sourceEntity.EventType);
					resultViewData.EventTypeName = sourceEntity.EventType.Name;
				}
				if (sourceEntity.TargetState != null)
				{
					resultViewData.TargetStateId = EntityService.GetEntityId(session, sourceEntity.TargetState);
					resultViewData.TargetStateName = sourceEntity.TargetState.Name;
					if (sourceEntity.TargetState.StereoType != null)
					{
						resultViewData.TargetStereoTypeId = EntityService.GetEntityId(session, sourceEntity.TargetState.StereoType);
						resultViewData.TargetStereoTypeName = sourceEntity.TargetState.StereoType.Name;
					}
				}
				if (sourceEntity.SourceState != null)
				{
					resultViewData.SourceStateId = EntityService.GetEntityId(session, sourceEntity.SourceState);
					resultViewData.SourceStateName = sourceEntity.SourceState.Name;
					if (sourceEntity.SourceState.StereoType != null)
					{
						resultViewData.SourceStereoTypeId = EntityService.GetEntityId(session, sourceEntity.SourceState.StereoType);
						resultViewData.SourceStereoTypeName = sourceEntity.SourceState.StereoType.Name;
					}
				}
				// A null Owner leaves OwnerEntityId unset; the parent fallback below applies only
				// when there is no source entity at all.
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else if (parentEntity != null)
			{
				// When no source entity is given, the owner id is taken from the parent entity
				// instead.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
			// These run even for a null source, using the empty lists from the top of the method.
			resultViewData.Guards = ViewDataServiceFactory.QueryViewDataCollection<TransitionGuardViewData>(session, vieDatasGuards, depth, filter);
			resultViewData.Actions = ViewDataServiceFactory.QueryViewDataCollection<TransitionActionViewData>(session, viewDatasActions, depth, filter);
        }

        /// <summary>
        /// Creates and initializes the entity from the view data instance.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="targetEntity">The target entity to be filled with data from the view data instance.</param>
        /// <param name="sourceViewData">The view data instance the data should be copied from.</param>
        protected override void CopyToEntity(RiaSession session, ITransitionType targetEntity, ProcessStateMachineTransitionLinkSemanticViewData sourceViewData)
        {
            // Only the name and both endpoint states are written back; stereotype, event type,
            // guards and actions stay as they are on the entity.
            targetEntity.Name = sourceViewData.TransitionTypeName;
            // Endpoint states are resolved from the view data ids through
            // EntityService.QueryEntity.
            targetEntity.SourceState = EntityService.QueryEntity<IStateElement>(session, sourceViewData.SourceStateId);
            targetEntity.TargetState = EntityService.QueryEntity<IStateElement>(session, sourceViewData.TargetStateId);
            // Saved after all assignments, so the session sees the updated name and endpoints
            // together.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Creates and initializes the entity from the view data instance.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="sourceViewData">The view data to be copied from.</param>
        protected override ITransitionType CreateEntity(RiaSession session, object parentEntity, ProcessStateMachineTransitionLinkSemanticViewData sourceViewData)
        {
            // The overload below creates the instance and attaches it to a state machine, an
            // element, or the entity inside a domain wrapper.
            ITransitionType entity = CreateEntity(session, parentEntity);
            // Every transition created here gets the global stereotype registered for
            // ITransitionType, not one taken from the view data.
            entity.StereoType = session.GetGlobalStereoTypeByType(typeof(ITransitionType));
            entity.Name = sourceViewData.TransitionTypeName;
            entity.SourceState = EntityService.QueryEntity<IStateElement>(session, sourceViewData.SourceStateId);
            entity.TargetState = EntityService.QueryEntity<IStateElement>(session, sourceViewData.TargetStateId);

            // StateMachine is set by the overload when the parent was a state machine, directly or
            // inside a wrapper.
            if (entity.StateMachine != null)
            {
                var initialState = entity.StateMachine.InitialState;
                // Ids are compared rather than references; when the new transition starts at the
                // machine's initial state, the machine is asked to update the current state on its
                // elements.
                if (initialState != null && initialState.Id == entity.SourceState.Id)
                {
                    entity.StateMachine.UpdateCurrentStateOnElements(session);
                }
            }

            // The entity is returned without a SaveOrUpdate call in this method.
            return entity;
        }

        /// <summary>
        /// Attaches the parent to the entity.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="parentEntity">The parent entity.</param>
        protected override ITransitionType CreateEntity(RiaSession session, object parentEntity)
        {
            ITransitionType instance = null; ;

            // Checked in this order, so a parent that is an IStateMachine is attached through
            // StateMachine even if it also implements IElement.
            if (parentEntity is IStateMachine)
            {
                IStateMachine stateMachine = (IStateMachine)parentEntity;
                instance = new ITransitionType();
                instance.StateMachine = stateMachine;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                instance = new ITransitionType();
                // For an element parent, the link goes through Parent and StateMachine is not set
                // here, so the initial-state check in the caller is skipped.
                instance.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped with GetInstance and the method recurses, so a wrapper
                // around a state machine ends in the first branch; nested wrappers are unwrapped
                // one level per call.
                instance = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            // Null comes back when the parent matches none of the three cases.
            return instance;
        }

        /// <summary>
        /// Creates the view data instance, sets priperties from the entity.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="resultViewData">The view data instance to fill.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="sourceEntity">The source entity.</param>
        /// <param name="depth">The depth.</param>
        /// <param name="filter">The filter.</param>
        protected override void CopyFromEntityRevision(RiaSession session, ProcessStateMachineTransitionLinkSemanticViewData resultViewData, object parentEntity, ITransitionTypeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			// Fills the same name and id pairs as CopyFromEntity, read from the revision's own
			// links; no owner id is set here.
			IEnumerable<IStateMachineGuardRevision> vieDatasGuards = new List<IStateMachineGuardRevision>();
			IEnumerable<IStateMachineActionRevision> viewDatasActions = new List<IStateMachineActionRevision>();

			if (sourceEntity != null)
			{
				// Set view data specific properties manually:
				if (depth == 1)
				{
					var childId = EntityService.GetEntityId(session, sourceEntity);
					// As in CopyFromEntity, the child counts are requested only when depth equals
					// 1, here with the revision's id.
					base.GetGrandChildCounts(session, childId);
				}
				resultViewData.TransitionTypeName = sourceEntity.Name;
				if (sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
				}
				if (sourceEntity.EventType != null)
				{
					resultViewData.EventTypeId = EntityService.GetEntityId(session, sourceEntity.EventType);
					resultViewData.EventTypeName = sourceEntity.EventType.Name;
				}
				if (sourceEntity.TargetState != null)
				{
					resultViewData.TargetStateId = EntityService.GetEntityId(session, sourceEntity.TargetState);
					resultViewData.TargetStateName = sourceEntity.TargetState.Name;
					if (sourceEntity.TargetState.StereoType != null)
					{
						resultViewData.TargetStereoTypeId = EntityService.GetEntityId(session, sourceEntity.TargetState.StereoType);
						resultViewData.TargetStereoTypeName = sourceEntity.TargetState.StereoType.Name;
					}
				}
				if (sourceEntity.SourceState != null)
				{
					resultViewData.SourceStateId = EntityService.GetEntityId(session, sourceEntity.SourceState);
					resultViewData.SourceStateName = sourceEntity.SourceState.Name;
					if (sourceEntity.SourceState.StereoType != null)
					{
						resultViewData.SourceStereoTypeId = EntityService.GetEntityId(session, sourceEntity.SourceState.StereoType);
						resultViewData.SourceStereoTypeName = sourceEntity.SourceState.StereoType.Name;
					}
				}
			}
			// Queried with the same depth and filter as the entity variant, producing guard and
			// action view data collections.
			resultViewData.Guards = ViewDataServiceFactory.QueryViewDataCollection<TransitionGuardViewData>(session, vieDatasGuards, depth, filter);
			resultViewData.Actions = ViewDataServiceFactory.QueryViewDataCollection<TransitionActionViewData>(session, viewDatasActions, depth, filter);
        }
    }
}
