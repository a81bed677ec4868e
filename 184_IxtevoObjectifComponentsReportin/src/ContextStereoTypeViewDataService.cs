/*
 * Maps stereotypes owned by an organization or a project to ContextStereoTypeViewData and back.
 * CopyFromEntity fills the name and the owner id. CreateEntity builds a new stereotype attached to
 * the given parent. CopyToEntity copies no fields and only saves the entity through the session.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDataServices
{
	public class ContextStereoTypeViewDataService : EntityViewDataServiceBase<ContextStereoTypeViewData, IStereoType>
	{
		protected override void CopyFromEntity(RiaSession session, ContextStereoTypeViewData resultViewData, object parentEntity, IStereoType sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Name;
				// The organization parent is checked first, so if both parents are set the owner
				// id points to the organization; with neither set, OwnerEntityId keeps its
				// previous value.
				if (sourceEntity.ParentAsOrganization != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsOrganization);
				}
				else if (sourceEntity.ParentAsProject != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsProject);
				}
			}
			else
			{
				// With no source entity, the owner id comes from the parent the caller passed in.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}
		}

		protected override void CopyToEntity(RiaSession session, IStereoType targetEntity, ContextStereoTypeViewData sourceViewData)
		{
			session.SaveOrUpdate(targetEntity);
		}

		protected override IStereoType CreateEntity(RiaSession session, object parentEntity)
		{
			IStereoType result = null;

			if (parentEntity is Organization)
			{
				Organization parent = (Organization)parentEntity;

				result = new IStereoType();
				result.ParentAsOrganization = parent;
			}
			else if (parentEntity is Project)
			{
				Project parent = (Project)parentEntity;

				result = new IStereoType();
				result.ParentAsProject = parent;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// A wrapper is unwrapped and the call repeats on the wrapped instance; any other
				// parent type returns null.
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return result;
		}
	}
}
