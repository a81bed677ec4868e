/*
 * Maps a NeedsLink entity to and from its dialog view data. The link's semantic element is a
 * NeedsRship, which is read and written through its own view-data service via
 * ViewDataServiceFactory. Reading fills the nested relationship one depth level lower and sets the
 * owner id. Writing inserts a new relationship, re-points the link to an existing one, or clears
 * it, and then saves the link. CreateEntity builds a new link under a requirements diagram or an
 * element, and unwraps wrapper parents first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
#region DOME generated imports
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
#endregion

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
	/// <summary>
	/// UseCaseComponent NeedsLinkDialogDataService class
	/// </summary>
	public class NeedsLinkDialogDataService : EntityViewDataServiceBase<NeedsLinkDialogData, NeedsLink>
	{
		protected override void CopyFromEntity(
			RiaSession session, NeedsLinkDialogData resultViewData, object parentEntity, NeedsLink sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
		{
			// The depth is clamped at zero so nested queries never get a negative depth: depth 3
			// gives 2, while depth 1 and depth 0 both give 0.
			int childDepth = Math.Max(0, depth - 1);
			object grandparent = parentEntity;

			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Grandchild counts are fetched only at depth 1 and are handed to the nested
				// relationship query; at any other depth null is passed.
				if (depth == 1)
				{
					var myEntityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, myEntityId);
				}

				if (sourceEntity.NeedsRship != null)
				{
					resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<NeedsRshipDialogData>(session, sourceEntity.NeedsRship, childDepth, filter, grandChildCounts);
				}

				// An existing link's owner is its requirements diagram; without a diagram,
				// OwnerEntityId is left unset.
				if (sourceEntity.RequirementsDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RequirementsDiagram);
					return;
				}
			}
			else
			{
				// For a new link, the owner is the parent passed in, if there is one. The semantic
				// element starts as fresh relationship view data initialised under that same
				// parent.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<NeedsRshipDialogData>(session, grandparent, childDepth, filter);
			}

		}

		protected override void CopyToEntity(
			RiaSession session, NeedsLink targetEntity, NeedsLinkDialogData sourceViewData)
		{
			// A null semantic element only detaches the relationship from the link; nothing here
			// deletes the relationship entity itself.
			if (sourceViewData.SemanticElement == null)
			{
				targetEntity.NeedsRship = null;
			}
			else
			{
				// Transient view data has no entity yet, so it is inserted first. The returned id
				// is then used to load the stored NeedsRship that the link will reference.
				if (sourceViewData.SemanticElement.IsTransient)
				{
					var newId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
					targetEntity.NeedsRship = EntityService.QueryEntity<NeedsRship>(session, newId);
				}
				else
				{
					// Should the reference be updated first?
					if ((targetEntity.NeedsRship == null) || (sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.NeedsRship)))
					{
						// The reference is reloaded only when the link has no relationship or
						// points to one with a different id.
						targetEntity.NeedsRship = EntityService.QueryEntity<NeedsRship>(session, sourceViewData.SemanticElement.EntityId);
					}

					// The relationship's own fields are written through its service whether or not
					// the reference changed.
					ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
				}
			}

			// The link is saved last, after any insert, so that it refers to a relationship the
			// session already holds.
			session.SaveOrUpdate(targetEntity);
		}

		protected override NeedsLink CreateEntity(RiaSession session, object parentEntity)
		{
			NeedsLink entity = null;
			// The diagram parent is matched by its full type name, and then cast to the wrapper
			// base so the link can take it as its owner wrapper.
			if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
			{
				var parent = (AbstractDomainEntityWrapper)parentEntity;
				entity = new NeedsLink(session);
				entity.SetOwnerWrapper(parent);
			}
			else if (parentEntity is IElement)
			{
				var parent = (IElement)parentEntity;
				entity = new NeedsLink(session);
				entity.Instance.Parent = parent;
			}
			else if (parentEntity is IDomainEntityWrapper)
			{
				// Any other wrapper is unwrapped to its underlying instance and the method
				// recurses. When no branch matches, including for a null parent, the result is
				// null.
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return entity;
		}
	}
}
