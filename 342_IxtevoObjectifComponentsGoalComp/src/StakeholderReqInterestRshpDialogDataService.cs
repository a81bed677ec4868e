/*
 * Maps an interest relationship to and from the dialog data used to edit it, including per-user
 * tab positions and a nested ElementViewData for the underlying element. On read, the settings are
 * always loaded. The fields are then copied from the relationship, or for a new item the element
 * data is initialised from the parent. On write, the settings are stored, the fields are copied,
 * the nested element is passed to the view-data factory, and the relationship is saved.
 * CreateEntity attaches a new relationship to a stakeholder or element parent, unwrapping domain
 * wrappers.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
	public class StakeholderReqInterestRshpDialogDataService : EntityViewDataServiceBase<StakeholderReqInterestRshpDialogData, StakeholderReqInterestRelationship>
	{
		protected override void CopyFromEntity(RiaSession session, StakeholderReqInterestRshpDialogData resultViewData, object parentEntity, StakeholderReqInterestRelationship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Tab positions are looked up for the current database user and this view-data type,
			// even when no relationship exists yet.
			DatabaseUser databaseUser = session.GetDatabaseUser();
			resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, databaseUser, resultViewData.GetType());
			if (sourceEntity != null)
			{
				// Grandchild counts are gathered only for the top-level copy, at depth 1, and not
				// for nested ones.
				if (depth == 1)
				{
					EntityId parentId = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, parentId);
				}
				resultViewData.Weight = sourceEntity.Weight;
				// The name is read from the underlying Instance, while the weight and description
				// come from the wrapper itself.
				resultViewData.Name = sourceEntity.Instance.Name;
				resultViewData.Description = sourceEntity.Description;
				// The nested element view data is queried through the factory from the
				// relationship's instance, using the same depth and filter.
				resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);
				if (sourceEntity.ParentStakeholder != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentStakeholder);
				}
			}
			else
			{
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				// For a new item, the element view data is initialised against the parent rather
				// than queried, because there is no instance yet.
				resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
			}
		}

		protected override void CopyToEntity(RiaSession session, StakeholderReqInterestRelationship targetEntity, StakeholderReqInterestRshpDialogData sourceViewData)
		{
			// Settings are stored before any entity field is touched, and whether or not the
			// element is sent.
			SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());
			targetEntity.Weight = sourceViewData.Weight;
			targetEntity.Instance.Name = sourceViewData.Name;
			targetEntity.Description = sourceViewData.Description;
			// A null Element leaves the underlying element's data unchanged.
			if (sourceViewData.Element != null)
			{
				ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
			}
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// The same parent rules apply as in the requirement-side service. Stakeholder and IElement
		/// parents are handled directly, wrappers are unwrapped and passed back in, and any other
		/// type gives null.
		/// </summary>
		protected override StakeholderReqInterestRelationship CreateEntity(RiaSession session, object parentEntity)
		{
			StakeholderReqInterestRelationship stakeholderReqInterestRelationship = null;
			if (parentEntity is Stakeholder)
			{
				Stakeholder parentStakeholder = (Stakeholder)parentEntity;
				stakeholderReqInterestRelationship = new StakeholderReqInterestRelationship(session);
				stakeholderReqInterestRelationship.ParentStakeholder = parentStakeholder;
			}
			else if (parentEntity is IElement)
			{
				IElement parent = (IElement)parentEntity;
				stakeholderReqInterestRelationship = new StakeholderReqInterestRelationship(session);
				stakeholderReqInterestRelationship.Instance.Parent = parent;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				stakeholderReqInterestRelationship = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return stakeholderReqInterestRelationship;
		}
	}
}
