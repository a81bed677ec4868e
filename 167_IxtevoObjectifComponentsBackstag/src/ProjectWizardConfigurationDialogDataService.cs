/*
 * Feeds a project dialog with the project's wizard configuration, name, owner id and whether it
 * has root activities. It writes only the wizard configuration back before saving, and creates
 * projects under an organization, an owned-element parent or a wrapper around either.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
	public class ProjectWizardConfigurationDialogDataService : EntityViewDataServiceBase<ProjectWizardConfigurationDialogData, Project>
	{
		protected override void CopyFromEntity(RiaSession session, ProjectWizardConfigurationDialogData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// A new project counts as having no activities; the null check short-circuits before
			// RootActivities is read.
			resultViewData.HasActivities = sourceEntity != null && sourceEntity.RootActivities.Any();
			if(sourceEntity != null)
			{
				resultViewData.ProjectWizardConfiguration = sourceEntity.ProjectWizardConfiguration;
				resultViewData.Name = sourceEntity.Name;
				if(sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else
			{
				// With no project yet, the owner id comes from the parent entity.
				if(parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}
		}

		protected override void CopyToEntity(RiaSession session, Project targetEntity, ProjectWizardConfigurationDialogData sourceViewData)
		{
			// The name is shown but not copied back, so edits to it in the view data are not
			// saved.
			targetEntity.ProjectWizardConfiguration = sourceViewData.ProjectWizardConfiguration;
			session.SaveOrUpdate(targetEntity);
		}

		protected override Project CreateEntity(RiaSession session, object parentEntity)
		{
			Project newEntity = null;
			if(parentEntity is Organization)
			{
				Organization owner = (Organization) parentEntity;

				newEntity = new Project();
				newEntity.ParentOrganization = owner;
			}
			else if(parentEntity is IElement)
			{
				IElement owner = (IElement) parentEntity;

				newEntity = new Project();
				owner.AddItemToOwnedElements(newEntity);
			}
			else if(typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// The wrapped instance goes back through the same type tests; a parent that
				// matches none of them returns null.
				newEntity = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
			}

			return newEntity;
		}
	}
}
