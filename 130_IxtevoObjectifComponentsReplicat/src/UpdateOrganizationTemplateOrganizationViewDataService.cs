/*
 * Fills read-only view data for one organization: its kind, short name, name, stereotype id,
 * stereotype name and hierarchy, and owner id. With no organization, only the owner id is set,
 * taken from the parent entity. No CopyToEntity or CreateEntity is defined here.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDataServices
{
	public class UpdateOrganizationTemplateOrganizationViewDataService : EntityViewDataServiceBase<UpdateOrganizationTemplateOrganizationViewData, Organization>
	{
		protected override void CopyFromEntity(RiaSession session, UpdateOrganizationTemplateOrganizationViewData resultViewData, object parentEntity, Organization sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// The null-conditional chain leaves StereoTypeHierarchy null when either the
			// organization or its stereotype is missing. It is assigned before the branch below,
			// so it is set in every case.
			resultViewData.StereoTypeHierarchy = sourceEntity?.StereoType?.GetStereoTypeHierarchy(session);
			if(sourceEntity != null)
			{
				resultViewData.OrganizationKind = sourceEntity.OrganizationKind;
				resultViewData.ShortName = sourceEntity.ShortName;

				resultViewData.Name = sourceEntity.Name;
				// Stereotype id and name are filled only when a stereotype exists; otherwise they
				// keep their defaults.
				if(sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
				}

				if(sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Owner);
				}
			}

			else if(parentEntity != null)
			{
				// Used when there is no organization: the parent is recorded as the owner.
				resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
			}
		}
	}
}
