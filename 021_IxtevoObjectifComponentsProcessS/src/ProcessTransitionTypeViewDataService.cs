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
	/// Service class to create and initialize the view data instance 'ProcessTransitionTypeViewData'.
	/// </summary>
	public class ProcessTransitionTypeViewDataService : EntityAndRevisionViewDataServiceBase<ProcessTransitionTypeViewData, ITransitionType, ITransitionTypeRevision>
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
		protected override void CopyFromEntity(RiaSession session, ProcessTransitionTypeViewData resultViewData, object parentEntity, ITransitionType sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Only the event type and the owner are filled; with neither set on the entity the
			// view data keeps its defaults.
			if (sourceEntity != null)
			{
				// Set scalar properties manually:
				if (sourceEntity.EventType != null)
				{
					resultViewData.EventTypeId = EntityService.GetEntityId(session, sourceEntity.EventType);
					resultViewData.EventTypeName = sourceEntity.EventType.Name;
				}
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
			else if (parentEntity != null)
			{
				// No source entity means a new transition type, so its owner is the parent it is
				// being created under.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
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
		protected override void CopyFromEntityRevision(RiaSession session, ProcessTransitionTypeViewData resultViewData, object parentEntity, ITransitionTypeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			// A revision supplies the event type only; no owner is set from revisions.
			if (sourceEntity != null)
			{
				// Set scalar properties manually:
				if (sourceEntity.EventType != null)
				{
					resultViewData.EventTypeId = EntityService.GetEntityId(session, sourceEntity.EventType);
					resultViewData.EventTypeName = sourceEntity.EventType.Name;
				}
			}
		}
	}
}
