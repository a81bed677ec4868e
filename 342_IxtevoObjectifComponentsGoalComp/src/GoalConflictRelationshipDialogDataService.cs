/*
 * Converts a GoalConflictRelationship to and from its dialog view data and creates new
 * relationships under a parent. Both directions also move the dialog's tab position settings: they
 * are read for the session's database user on the way out and written back on the way in.
 * CopyFromEntity copies the description and instance name and builds the embedded element view
 * data at the incoming depth. For a relationship that does not exist yet, it starts the element
 * view data from the parent. CopyToEntity writes the fields back, updates the instance from the
 * element view data if it is present, and saves. CreateEntity places a new relationship under a
 * Goal or an element.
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
	/// Service for creating a view data instance of type GoalConflictRelationshipDialogData
	/// </summary>
	public class GoalConflictRelationshipDialogDataService : EntityViewDataServiceBase<GoalConflictRelationshipDialogData, GoalConflictRelationship>
	{
		protected override void CopyFromEntity(RiaSession session, GoalConflictRelationshipDialogData resultViewData, object parentEntity, GoalConflictRelationship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{

            int newDepth = Math.Max(0, depth - 1);

			DatabaseUser user =  session.GetDatabaseUser();

			// Tab settings are keyed by the view data's runtime type and the current user. They
			// are set before the null check, so both new and existing relationships get them.
			resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, user, resultViewData.GetType());

			if (sourceEntity != null)
			{
				// Grandchild counts are requested for this entity's id only when depth is 1.
				if (depth == 1)
				{
					EntityId id = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, id);
				}



				resultViewData.Description = sourceEntity.Description;
				resultViewData.Name = sourceEntity.Instance.Name;

				// The element view data uses the full incoming depth and entityType, not the
				// reduced depth.
				resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);
				if (sourceEntity.Goal != null )
				{
					// The owner of an existing relationship is its Goal. With no Goal,
					// OwnerEntityId stays unset.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Goal);
					return;
				}
			}
			else{
			if(parentEntity!=null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}

			// A new relationship gets element view data started from the parent, even when that
			// parent is null.
			resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
			}
		}

		protected override void CopyToEntity(RiaSession session, GoalConflictRelationship targetEntity, GoalConflictRelationshipDialogData sourceViewData)
		{
				 
// Tab settings are saved before any entity field is touched, keyed by the view data type.
SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());




			targetEntity.Description = sourceViewData.Description;
			// The name lives on the Instance, while the description is on the relationship itself.
			targetEntity.Instance.Name = sourceViewData.Name;

			// If the element view data is null, the instance keeps its other data and only the
			// name above changes.
			if (sourceViewData.Element != null )
			{
			ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
			}

			session.SaveOrUpdate(targetEntity);
		}

		protected override GoalConflictRelationship CreateEntity(RiaSession session, object parentEntity)
		{
            GoalConflictRelationship entity = null;

			// A Goal parent sets Goal and an element parent sets Instance.Parent. A wrapper is
			// unwrapped and the method recurses, and any other parent gives null.
			if (parentEntity is Goal)
			{


				Goal goalParent = (Goal)parentEntity;
				 entity = new GoalConflictRelationship(session);
                entity.Goal = goalParent;

			}
			else if (parentEntity is IElement)
			{
				IElement elementParent = (IElement)parentEntity;
				 entity = new GoalConflictRelationship(session);
				entity.Instance.Parent = elementParent;

			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

            return entity;
		}
	}
}
