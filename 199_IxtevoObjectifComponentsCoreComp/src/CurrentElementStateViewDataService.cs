/*
 * Supplies the current state id of an element, both for the live entity and for an element
 * revision at a given revision point. A live element with a current state reports that state. One
 * without a current state reports the first initial state found along its stereotype chain within
 * the element's context. Revisions report only their stored current state, and QueryEntityRevision
 * fetches the revision by revision point id.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
public class CurrentElementStateViewDataService : EntityAndRevisionViewDataServiceBase<CurrentElementStateViewData, IElement, IElementRevision>
	{
		protected override void CopyFromEntity(RiaSession session, CurrentElementStateViewData resultViewData, object parentEntity, IElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null && sourceEntity.CurrentState == null)
			{
				IElement context = sourceEntity.TryGetElementContext(session);
				if (context != null)
				{
					// Walks from the element's stereotype up through SuperStereotype and stops at
					// the first initial state found, so a derived stereotype without one falls
					// back to its parent's; no context or no match leaves CurrentStateId unset.
					for (IStereoType stereoType = sourceEntity.StereoType; stereoType != null; stereoType = stereoType.SuperStereotype)
					{
						IState state = stereoType.GetInitialState(session,context);
						if (state != null)
						{
							resultViewData.CurrentStateId = EntityService.GetEntityId(session, state);
							break;
						}
					}
				}

			}
			if (sourceEntity != null)
			{
				// Holds only when the first block was skipped, because that block runs only
				// without a current state, so at most one of them sets the id.
				if (sourceEntity.CurrentState != null)
					resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.CurrentState);
				if (sourceEntity.Owner != null)
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		/// <summary>
		/// Revisions copy neither the owner id nor any initial-state fallback; a revision without a
		/// current state leaves CurrentStateId unset.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, CurrentElementStateViewData resultViewData, object parentEntity, IElementRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null && sourceEntity.CurrentState != null)
				resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.CurrentState);
		}

		/// <summary>
		/// The element's revision at or before the revision point, for states shown at a baseline.
		/// </summary>
		protected override IElementRevision QueryEntityRevision(RiaSession session, IElement entity, long revisionPointId)
		{
			return entity.GetRevisionByRevisionPointId(session, revisionPointId);
		}
	}
}
