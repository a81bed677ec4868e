/*
 * Maps a project to template-variant view data and back. The view data carries name, project kind,
 * short name and owner id. Without a project, only the owner id is read from the parent. Writing
 * copies the three fields onto the project and saves it. Creation places a new project under an
 * organization or an element, unwrapping wrappers recursively.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDataServices
{
	public class TemplateVariantViewDataService : EntityViewDataServiceBase<TemplateVariantViewData, Project>
	{
		protected override void CopyFromEntity(RiaSession session, TemplateVariantViewData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Name;
				resultViewData.ProjectKind = sourceEntity.ProjectKind;
				resultViewData.ShortName = sourceEntity.ShortName;

				if (sourceEntity.Owner != null)
				{
					// The owner id is taken only when the project has an owner, so an ownerless
					// project leaves it unset.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else
			{
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}
		}

		protected override void CopyToEntity(RiaSession session, Project targetEntity, TemplateVariantViewData sourceViewData)
		{
			// The same three fields read in CopyFromEntity are written back here before the save,
			// so the stored project matches the view data.
			targetEntity.Name = sourceViewData.Name;
			targetEntity.ProjectKind = sourceViewData.ProjectKind;
			targetEntity.ShortName = sourceViewData.ShortName;
			session.SaveOrUpdate(targetEntity);
		}

		protected override Project CreateEntity(RiaSession session, object parentEntity)
		{
			Project entity = null;

			if (parentEntity is Organization)
			{
				var organization = (Organization)parentEntity;
				entity = new Project();
				entity.ParentOrganization = organization;
			}
			else if (parentEntity is IElement)
			{
				var element = (IElement)parentEntity;
				entity = new Project();
				element.AddItemToOwnedElements(entity);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Recursion continues until the unwrapped instance is an Organization or an
				// IElement; otherwise null is returned.
				entity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return entity;
		}
	}
}
