/*
 * Converts a GoalOrRelationship to and from its dialog view data and creates new relationships
 * under a parent. Both directions move per-user tab position settings keyed by the dialog type.
 * CopyFromEntity copies the description and instance name, builds the element view data at the
 * incoming depth, and records the owning Goal. For a relationship that does not exist yet, it
 * starts the element view data from the parent. CopyToEntity saves the settings, writes the fields
 * back, updates the instance from the element view data when present, and saves the entity.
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
	/// Service for creating a view data instance of type GoalOrRelationshipDialogData
	/// </summary>
	public class GoalOrRelationshipDialogDataService : EntityViewDataServiceBase<GoalOrRelationshipDialogData, GoalOrRelationship>
	{
		protected override void CopyFromEntity(RiaSession session, GoalOrRelationshipDialogData resultViewData, object parentEntity, GoalOrRelationship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{

            int newDepth = Math.Max(0, depth - 1);

			DatabaseUser user =  session.GetDatabaseUser();

			// Settings are read for the session's user and the view data's runtime type before the
			// null check, so new relationships get them too.
			resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, user, resultViewData.GetType());

			if (sourceEntity != null)
			{
				// Grandchild counts are requested only when depth is 1.
				if (depth == 1)
				{
					EntityId id = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, id);
				}



				resultViewData.Description = sourceEntity.Description;
				resultViewData.Name = sourceEntity.Instance.Name;

				// The element view data keeps the full incoming depth and entityType.
				resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);
				if (sourceEntity.Goal != null )
				{
					// The Goal's id is the owner. Without a Goal, OwnerEntityId is not set.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Goal);
					return;
				}
			}
			else{
			if(parentEntity!=null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}

			// A new relationship's element view data is started from the parent, even a null one.
			resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
			}
		}

		protected override void CopyToEntity(RiaSession session, GoalOrRelationship targetEntity, GoalOrRelationshipDialogData sourceViewData)
		{
				 
// Settings are saved first, keyed by the view data type.
SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());




			targetEntity.Description = sourceViewData.Description;
			targetEntity.Instance.Name = sourceViewData.Name;

			// A null element view data leaves the instance unchanged apart from the name set
			// above.
			if (sourceViewData.Element != null )
			{
			ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
			}

			session.SaveOrUpdate(targetEntity);
		}

		protected override GoalOrRelationship CreateEntity(RiaSession session, object parentEntity)
		{
            GoalOrRelationship entity = null;

			// Goal sets Goal and an element sets Instance.Parent. A wrapper recurses on its inner
			// instance, and anything else gives null.
			if (parentEntity is Goal)
			{


				Goal goalParent = (Goal)parentEntity;
				 entity = new GoalOrRelationship(session);
                entity.Goal = goalParent;

			}
			else if (parentEntity is IElement)
			{
				IElement elementParent = (IElement)parentEntity;
				 entity = new GoalOrRelationship(session);
				entity.Instance.Parent = elementParent;

			}
			else if (parentEntity is IDomainEntityWrapper)
			{
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

            return entity;
		}
	}
}
