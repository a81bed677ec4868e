/*
 * Maps a GoalConflictLink entity to its dialog view data and back, and creates new links under a
 * parent. CopyFromEntity fills the dialog from an existing link: it nests the linked
 * GoalConflictRelationship view data one level shallower and sets the owning diagram's id. For a
 * link that does not exist yet, it starts an empty relationship view data under the given parent.
 * CopyToEntity works in reverse: it clears, inserts or re-points the relationship depending on the
 * nested view data's state, then saves the link. CreateEntity attaches a new link to a diagram or
 * element parent, unwrapping wrapper parents first.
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
	/// Service for creating a view data instance of type GoalConflictLinkDialogData
	/// </summary>
	public class GoalConflictLinkDialogDataService : EntityViewDataServiceBase<GoalConflictLinkDialogData, GoalConflictLink>
	{
		protected override void CopyFromEntity(RiaSession session, GoalConflictLinkDialogData resultViewData, object parentEntity, GoalConflictLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Nested view data is built one level shallower, and the floor of 0 keeps depth 0 from
			// becoming -1: depth 3 gives 2, while depth 1 and depth 0 both give 0.
			var newDepth = Math.Max(0,depth-1);
			var parent = parentEntity;

			if (sourceEntity != null)
			{
			
				GrandChildCounts grandChildCounts = null;

				// Grandchild counts are fetched only when depth is exactly 1, that is, when the
				// nested relationship will be queried at depth 0. Otherwise null is passed on.
				if (depth == 1)
				{
					EntityId id = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, id);
				}


				if (sourceEntity.GoalConflictRelationship != null )
				{
					// The relationship's view data is queried at the reduced depth and gets the
					// counts computed above, which may be null.
					resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<GoalConflictRelationshipDialogData>(session, sourceEntity.GoalConflictRelationship, newDepth, filter, grandChildCounts);
				}
				if (sourceEntity.GoalDiagram != null)
				{
					// The owner of an existing link is its diagram. If there is no diagram,
					// OwnerEntityId is not set here.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.GoalDiagram);
					return;
				}
			}
			else{
			// A new link has no entity yet, so its owner id comes from the parent that was passed
			// in, if there is one.
			if(parentEntity!=null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
			// The nested relationship view data is started from the same parent even when that
			// parent is null.
			resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<GoalConflictRelationshipDialogData >(session, parent, newDepth, filter);
			}
		}

		protected override void CopyToEntity(RiaSession session, GoalConflictLink targetEntity, GoalConflictLinkDialogData sourceViewData)
		{
			// A missing nested view data means the link should no longer point at any
			// relationship.
			if (sourceViewData.SemanticElement == null )
			{
				targetEntity.GoalConflictRelationship = null;
			}
			else if (sourceViewData.SemanticElement.IsTransient)
			{
				// A transient relationship is inserted first so that it has an id. The entity is
				// then loaded by that id and attached.
				EntityId id = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
				targetEntity.GoalConflictRelationship = EntityService.QueryEntity<GoalConflictRelationship>(session, id);
			}
			else 
			{
				// The relationship is loaded again only when the link has none or points to a
				// different id, so the current entity is kept when the ids match.
				if(targetEntity.GoalConflictRelationship == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.GoalConflictRelationship))
				{
					targetEntity.GoalConflictRelationship = EntityService.QueryEntity<GoalConflictRelationship>(session, sourceViewData.SemanticElement.EntityId);
				}


				// In every case where the relationship already exists, its edited fields are
				// written back, whether or not the reference changed.
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
			}

			// The link is saved only after its relationship reference has been settled.
			session.SaveOrUpdate(targetEntity);
		}

		protected override GoalConflictLink CreateEntity(RiaSession session, object parentEntity)
		{
			GoalConflictLink entity = null;

			// The parent types are tried in order and the first match wins. A diagram parent sets
			// GoalDiagram, while an element parent sets the parent of the link's Instance.
			if (parentEntity is GoalDiagram)
			{


				GoalDiagram goalDiagramParent = (GoalDiagram)parentEntity;
				 entity = new GoalConflictLink(session);
                entity.GoalDiagram = goalDiagramParent;

			}
			else if (parentEntity is IElement)
			{
				IElement elementParent = (IElement)parentEntity;
				 entity = new GoalConflictLink(session);
				entity.Instance.Parent = elementParent;

			}

			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
                // A wrapper is unwrapped and the method is called again with the inner instance. A
                // parent that matches no branch gives null.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

            return entity;
		}
	}
}
