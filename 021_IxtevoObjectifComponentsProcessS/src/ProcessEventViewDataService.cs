using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDataServices
{
	/// <summary>
	/// Service class to create and initialize the view data instance 'ProcessEventViewData'.
	/// </summary>
	public class ProcessEventViewDataService : EntityAndRevisionViewDataServiceBase<ProcessEventViewData, IEventType, IEventTypeRevision>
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
		protected override void CopyFromEntity(RiaSession session, ProcessEventViewData resultViewData, object parentEntity, IEventType sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// An event counts as built-in when it has a stereotype or its name is one of the
			// generic static events; such events are shown under their stereotype's name, others
			// under "StateMachine".
			if (sourceEntity != null)
			{
				// Set view data specific properties manually:
                resultViewData.IsBuildIn = sourceEntity.StereoType != null || GenericStateMachineEvents.GenericStaticEvents.Contains(sourceEntity.Name);
                resultViewData.ContextName = sourceEntity.StereoType != null ? sourceEntity.StereoType.Name : "StateMachine";
			}

			// Set scalar properties manually:
			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Name;
				// The state machine wins over the stereotype as owner; an event with neither
				// leaves OwnerEntityId unset.
				if (sourceEntity.StateMachine != null)
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.StateMachine);
				else if (sourceEntity.StereoType != null)
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.StereoType);
			}
			else if (parentEntity != null)
			{
				// With no source entity, as for a new event, the owner comes from the parent the
				// event will be created under.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

        protected override void CopyToEntity(RiaSession session, IEventType targetEntity, ProcessEventViewData sourceViewData)
        {
            // Only the name is written back; stereotype and owner are set when the entity is
            // created and stay as they are.
            targetEntity.Name = sourceViewData.Name;
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Attaches the parent to the entity.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="parentEntity">The parent entity.</param>
        protected override IEventType CreateEntity(RiaSession session, object parentEntity)
        {
            IEventType instance = null;

            // A state machine parent takes the event into its Events list, a stereotype parent
            // into its StaticEvents list, so each event belongs to one of the two owners that
            // CopyFromEntity reads back.
            if (parentEntity is IStateMachine)
            {
                IStateMachine stateMachine = (IStateMachine)parentEntity;
                instance = new IEventType();
                stateMachine.AddItemToEvents(instance);
            }
            else if (parentEntity is IStereoType)
            {
                IStereoType stereoType = (IStereoType)parentEntity;
                instance = new IEventType();
                stereoType.AddItemToStaticEvents(instance);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and dispatched again on the inner entity; any other
                // parent type, or an unmatched wrapped one, yields null.
                instance = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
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
        protected override void CopyFromEntityRevision(RiaSession session, ProcessEventViewData resultViewData, object parentEntity, IEventTypeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // A revision supplies only the name; ownership and built-in flags are not filled for
            // revisions.
            if (sourceEntity != null)
            {
                // Set scalar properties manually:
                resultViewData.Name = sourceEntity.Name;
            }
        }
    }
}
