/*
 * Maps a GoalOrLink entity to its dialog view data and back, and creates new links under a parent.
 * CopyFromEntity fills the dialog from an existing link: it nests the linked GoalOrRelationship
 * view data one level shallower and records the owning diagram's id. For a link that does not
 * exist yet, it starts an empty relationship view data from the parent. CopyToEntity clears,
 * inserts or re-points the relationship according to the nested view data's state, updates it, and
 * saves the link. CreateEntity attaches a new link to a diagram or element, unwrapping wrapper
 * parents first.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
	/// <summary>
	/// Service for creating a view data instance of type GoalOrLinkDialogData
	/// </summary>
	public class GoalOrLinkDialogDataService : EntityViewDataServiceBase<GoalOrLinkDialogData, GoalOrLink>
	{
		protected override void CopyFromEntity(RiaSession session, GoalOrLinkDialogData resultViewData, object parentEntity, GoalOrLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// The floor keeps the nested depth non-negative: depth 2 gives 1, and depth 0 gives 0
			// rather than -1.
			var newDepth = Math.Max(0,depth-1);
			var parent = parentEntity;

			if (sourceEntity != null)
			{
			
				GrandChildCounts grandChildCounts = null;

				// Counts are computed only at depth 1, where the nested relationship is queried at
				// depth 0. At other depths null is passed on.
				if (depth == 1)
				{
					EntityId id = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, id);
				}


				if (sourceEntity.GoalOrRelationship != null )
				{
					// The relationship view data is built at the reduced depth with the counts
					// from above.
					resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<GoalOrRelationshipDialogData>(session, sourceEntity.GoalOrRelationship, newDepth, filter, grandChildCounts);
				}
				if (sourceEntity.GoalDiagram != null)
				{
					// The diagram's id becomes the owner. With no diagram, OwnerEntityId is left
					// unset.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.GoalDiagram);
					return;
				}
			}
			else{
			// For a new link, the owner id is taken from the parent when one is given.
			if(parentEntity!=null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
			// The empty relationship view data is started from the same parent, which may be null.
			resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<GoalOrRelationshipDialogData >(session, parent, newDepth, filter);
			}
		}

		protected override void CopyToEntity(RiaSession session, GoalOrLink targetEntity, GoalOrLinkDialogData sourceViewData)
		{
			if (sourceViewData.SemanticElement == null )
			{
				// A null nested view data detaches the relationship from the link.
				targetEntity.GoalOrRelationship = null;
			}
			else if (sourceViewData.SemanticElement.IsTransient)
			{
				// A transient relationship must be inserted to get an id before the link can
				// reference the stored entity.
				EntityId id = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
				targetEntity.GoalOrRelationship = EntityService.QueryEntity<GoalOrRelationship>(session, id);
			}
			else 
			{
				// The relationship is fetched again only if the link has none or the ids differ.
				// Matching ids keep the entity that is already loaded.
				if(targetEntity.GoalOrRelationship == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.GoalOrRelationship))
				{
					targetEntity.GoalOrRelationship = EntityService.QueryEntity<GoalOrRelationship>(session, sourceViewData.SemanticElement.EntityId);
				}


				// For a relationship that already exists, edits are written back whether or not
				// the reference changed.
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
			}

			// The link is saved once its relationship reference is final.
			session.SaveOrUpdate(targetEntity);
		}

		protected override GoalOrLink CreateEntity(RiaSession session, object parentEntity)
		{
			GoalOrLink entity = null;

			// The first matching branch decides how the link is attached: GoalDiagram for a
			// diagram, Instance.Parent for an element.
			if (parentEntity is GoalDiagram)
			{


				GoalDiagram goalDiagramParent = (GoalDiagram)parentEntity;
				 entity = new GoalOrLink(session);
                entity.GoalDiagram = goalDiagramParent;

			}
			else if (parentEntity is IElement)
			{
				IElement elementParent = (IElement)parentEntity;
				 entity = new GoalOrLink(session);
				entity.Instance.Parent = elementParent;

			}

			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
                // A wrapper is unwrapped and the method recurses on the inner instance. An
                // unmatched parent gives null.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

            return entity;
		}
	}
}
