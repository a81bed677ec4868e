/*
 * Reads and writes ActivityBacklogItemSettings for RequirementsSchedulingActivitySettingsViewData:
 * view uuid, column settings, grid-expanded flag, group-by column settings and owner id. The
 * entity type is shared with RequirementsBacklogPackageSettingsViewDataService, which does the
 * same field mapping for its own view data. Reading takes the owner from the entity's User, or
 * from the parent when no entity exists. Writing copies the four settings and saves, leaving the
 * owner as CreateEntity set it.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using System.Collections.Generic; 
using System;


namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
	public class RequirementsSchedulingActivitySettingsViewDataService : EntityViewDataServiceBase<RequirementsSchedulingActivitySettingsViewData, ActivityBacklogItemSettings>
	{
		protected override void CopyFromEntity(RiaSession session, RequirementsSchedulingActivitySettingsViewData resultViewData, object parentEntity, ActivityBacklogItemSettings sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.ViewUuid = sourceEntity.ViewUuid;
				resultViewData.ColumnSettings = sourceEntity.ColumnSettings;
				resultViewData.GridExpanded = sourceEntity.GridExpanded;
				resultViewData.GroupByColumnSettings = sourceEntity.GroupByColumnSettings;
                // The owner id is filled only for settings tied to a User, so settings created
                // under an element parent leave it unset here.
                if (sourceEntity.User != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.User);
                }
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}
		
		protected override void CopyToEntity(RiaSession session, ActivityBacklogItemSettings targetEntity, RequirementsSchedulingActivitySettingsViewData sourceViewData)
		{
				targetEntity.ViewUuid = sourceViewData.ViewUuid;
				targetEntity.ColumnSettings = sourceViewData.ColumnSettings;
				targetEntity.GridExpanded = sourceViewData.GridExpanded;
				targetEntity.GroupByColumnSettings = sourceViewData.GroupByColumnSettings;
			// Saved within the given session straight after the copy, whether the entity is new or
			// already exists.
			session.SaveOrUpdate(targetEntity);
		}
		protected override ActivityBacklogItemSettings CreateEntity(RiaSession session, object parentEntity)
		{
			ActivityBacklogItemSettings activityBacklogItemSettings = null;
			if (parentEntity is User)
			{
				var obj = (User)parentEntity;
				activityBacklogItemSettings = new ActivityBacklogItemSettings(session);
				activityBacklogItemSettings.User = obj;
			}
			else if (parentEntity is IElement)
			{
				var objElement = (IElement)parentEntity;
				activityBacklogItemSettings = new ActivityBacklogItemSettings(session);
				activityBacklogItemSettings.Instance.Parent = objElement;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// A wrapper parent is replaced by its wrapped instance and matched again against
				// User and IElement; if nothing matches, null is returned.
				activityBacklogItemSettings = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return activityBacklogItemSettings;
		}	
	}
}
