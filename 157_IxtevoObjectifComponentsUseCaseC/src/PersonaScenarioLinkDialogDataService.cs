/*
 * Maps a PersonaScenarioLink entity to and from its dialog view data. The link's semantic element
 * is a PersonaScenarioRshp, which is read and written through its own view-data service via
 * ViewDataServiceFactory. Reading builds the nested relationship one depth level lower and sets
 * the owner id from the use case diagram or from the parent. Writing inserts a new relationship,
 * re-points the link to an existing one, or clears it, and then saves the link. CreateEntity
 * places a new link on a use case diagram or under an element, and unwraps wrapper parents first.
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
	/// UseCaseComponent PersonaScenarioLinkDialogDataService class
	/// </summary>
	public class PersonaScenarioLinkDialogDataService : EntityViewDataServiceBase<PersonaScenarioLinkDialogData, PersonaScenarioLink>
	{
		protected override void CopyFromEntity(
			RiaSession session, PersonaScenarioLinkDialogData resultViewData, object parentEntity, PersonaScenarioLink sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
		{
			// The depth is clamped at zero for nested queries: depth 2 gives 1, while depth 1 and
			// depth 0 both give 0.
			int childDepth = Math.Max(0, depth - 1);
			object grandparent = parentEntity;

			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Grandchild counts are fetched only at depth 1 and passed to the nested
				// relationship query; at other depths null goes through.
				if (depth == 1)
				{
					var myEntityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, myEntityId);
				}

				if (sourceEntity.PersonaScenarioRshp != null)
				{
					resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<PersonaScenarioRshpDialogData>(session, sourceEntity.PersonaScenarioRshp, childDepth, filter, grandChildCounts);
				}

				// An existing link's owner is its use case diagram; without a diagram,
				// OwnerEntityId is left unset.
				if (sourceEntity.UseCaseDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
					return;
				}
			}
			else
			{
				// For a new link, the owner id comes from the parent, if there is one, and the
				// semantic element is fresh relationship view data initialised under that same
				// parent.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<PersonaScenarioRshpDialogData>(session, grandparent, childDepth, filter);
			}

		}

		protected override void CopyToEntity(
			RiaSession session, PersonaScenarioLink targetEntity, PersonaScenarioLinkDialogData sourceViewData)
		{
			// A null semantic element only clears the link's reference; the relationship entity
			// itself is not removed here.
			if (sourceViewData.SemanticElement == null)
			{
				targetEntity.PersonaScenarioRshp = null;
			}
			else
			{
				// Transient view data is inserted first, and the link then references the entity
				// loaded by the newly returned id.
				if (sourceViewData.SemanticElement.IsTransient)
				{
					var newId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
					targetEntity.PersonaScenarioRshp = EntityService.QueryEntity<PersonaScenarioRshp>(session, newId);
				}
				else
				{
					// Should the reference be updated first?
					if ((targetEntity.PersonaScenarioRshp == null) || (sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.PersonaScenarioRshp)))
					{
						// The reference is reloaded only when the link has none or when its
						// relationship's id differs from the view data's EntityId.
						targetEntity.PersonaScenarioRshp = EntityService.QueryEntity<PersonaScenarioRshp>(session, sourceViewData.SemanticElement.EntityId);
					}

					// The relationship's own fields are updated through its service in both cases,
					// whether or not the reference changed.
					ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
				}
			}

			// The link is saved after any relationship insert, so that the reference it holds
			// already exists in the session.
			session.SaveOrUpdate(targetEntity);
		}

		protected override PersonaScenarioLink CreateEntity(RiaSession session, object parentEntity)
		{
			PersonaScenarioLink entity = null;

			// A use case diagram parent is checked first and becomes the link's UseCaseDiagram
			// rather than the instance parent.
			if (parentEntity is UseCaseDiagram)
			{
				var parent = (UseCaseDiagram)parentEntity;
				entity = new PersonaScenarioLink(session);
				entity.UseCaseDiagram = parent;
			}
			else if (parentEntity is IElement)
			{
				var parent = (IElement)parentEntity;
				entity = new PersonaScenarioLink(session);
				entity.Instance.Parent = parent;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Other wrapper parents are unwrapped to their instance and retried; an instance
				// that matches no branch yields null.
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return entity;
		}
	}
}
