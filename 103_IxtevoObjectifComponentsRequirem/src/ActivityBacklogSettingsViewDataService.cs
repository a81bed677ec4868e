/*
 * Maps ActivityBacklogSettings entities to and from their view data, carrying the view uuid, the
 * grid-headers-expanded flag and the owner's id. CopyFromEntity fills view data, CopyToEntity
 * writes the two editable fields back and saves, and CreateEntity builds a new entity attached to
 * a user or element parent. The owner id only flows outward: it is read from the entity's User or
 * from the parent, never written back, because ownership is fixed when CreateEntity links the new
 * entity.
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
	public class ActivityBacklogSettingsViewDataService : EntityViewDataServiceBase<ActivityBacklogSettingsViewData, ActivityBacklogSettings>
	{
		protected override void CopyFromEntity(RiaSession session, ActivityBacklogSettingsViewData resultViewData, object parentEntity, ActivityBacklogSettings sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.ViewUuid = sourceEntity.ViewUuid;
				resultViewData.GridHeadersExpanded = sourceEntity.GridHeadersExpanded;
                if (sourceEntity.User != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.User);
                }
			}
			else if (parentEntity != null)
			{
				// With no entity yet, the owner id still comes from the parent, so blank view data
				// for a new item already names where it will be created.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}
		
		protected override void CopyToEntity(RiaSession session, ActivityBacklogSettings targetEntity, ActivityBacklogSettingsViewData sourceViewData)
		{
				targetEntity.ViewUuid = sourceViewData.ViewUuid;
				targetEntity.GridHeadersExpanded = sourceViewData.GridHeadersExpanded;
			session.SaveOrUpdate(targetEntity);
		}
		protected override ActivityBacklogSettings CreateEntity(RiaSession session, object parentEntity)
		{
			ActivityBacklogSettings activityBacklogSettings = null;
			// Three parent kinds are tried in order: a User, any IElement, then a domain entity
			// wrapper, which is unwrapped and passed back into this method; any other parent
			// yields null.
			if (parentEntity is User)
			{
				var obj = (User)parentEntity;
				activityBacklogSettings = new ActivityBacklogSettings(session);
				activityBacklogSettings.User = obj;
			}
			else if (parentEntity is IElement)
			{
				var objElement = (IElement)parentEntity;
				activityBacklogSettings = new ActivityBacklogSettings(session);
				activityBacklogSettings.Instance.Parent = objElement;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				activityBacklogSettings = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return activityBacklogSettings;
		}	
	}
}
