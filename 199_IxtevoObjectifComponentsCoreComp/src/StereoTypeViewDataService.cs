/*
 * Maps a stereotype to StereoTypeViewData, writes its name back, and creates stereotypes owned by
 * either an organization or a project. A stereotype has two parent references. Reading prefers the
 * organization and uses the project only when there is no organization. Creation sets exactly one
 * of the two, chosen by the parent's type.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
	public class StereoTypeViewDataService : EntityViewDataServiceBase<StereoTypeViewData, IStereoType>
	{
		protected override void CopyFromEntity(RiaSession session, StereoTypeViewData resultViewData, object parentEntity, IStereoType sourceEntity, Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Name;
				// The organization wins when both parents are set. If neither is set,
				// OwnerEntityId is left as it was.
				if (sourceEntity.ParentAsOrganization != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsOrganization);
				}
				else if (sourceEntity.ParentAsProject != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsProject);
				}
			}
			else if (parentEntity != null)
			{
				// With no stereotype yet, the parent passed in supplies the owner id.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		protected override void CopyToEntity(RiaSession session, IStereoType targetEntity, StereoTypeViewData sourceViewData)
		{
			// The name is copied from the view data before the entity is saved.
			targetEntity.Name = sourceViewData.Name;
			session.SaveOrUpdate(targetEntity);
		}

		protected override IStereoType CreateEntity(RiaSession session, object parentEntity)
		{
			IStereoType stereoType = null;
			if (parentEntity is Organization)
			{
				Organization organization = (Organization)parentEntity;
				stereoType = new IStereoType();
				// Only ParentAsOrganization is set, so reading the view data back later resolves
				// the owner to this organization.
				stereoType.ParentAsOrganization = organization;
			}
			else if (parentEntity is Project)
			{
				Project parentWrapper = (Project)parentEntity;
				stereoType = new IStereoType();
				// Only ParentAsProject is set, so reading falls through to the project branch.
				stereoType.ParentAsProject = parentWrapper;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// A wrapped parent is unwrapped and the method recurses, so a wrapped Organization
				// or Project is handled like an unwrapped one. Any other parent type returns null.
				stereoType = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return stereoType;
		}
	}
}
