/*
 * Loads and saves an Organization's wizard configuration and name for a dialog, and creates new
 * organizations under a parent. Reading fills the fields and owner id from an existing
 * organization, or only the owner id from the parent when there is no organization yet. Writing
 * copies the two fields back and saves the organization. Creation attaches the new organization to
 * its parent in a way chosen by the parent's type.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
	public class OrganizationWizardConfigurationDialogDataService : EntityViewDataServiceBase<
		OrganizationWizardConfigurationDialogData, Organization>
	{
		protected override void CopyFromEntity(
			RiaSession session, OrganizationWizardConfigurationDialogData resultViewData, object parentEntity,
			Organization sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// A null source means a new organization, so the owner is taken from the parent entity
			// instead.
			if(sourceEntity != null)
			{
				resultViewData.OrgWizardConfiguration = sourceEntity.OrgWizardConfiguration;
				resultViewData.Name = sourceEntity.Name;
				if(sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else
			{
				if(parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}
		}

		protected override void CopyToEntity(RiaSession session, Organization targetEntity,
			OrganizationWizardConfigurationDialogData sourceViewData)
		{
			targetEntity.OrgWizardConfiguration = sourceViewData.OrgWizardConfiguration;
			targetEntity.Name = sourceViewData.Name;
			// SaveOrUpdate covers both a newly created organization and an existing one.
			session.SaveOrUpdate(targetEntity);
		}

		protected override Organization CreateEntity(RiaSession session, object parentEntity)
		{
			Organization newEntity = null;
			if(parentEntity is Organization)
			{
				Organization owner = (Organization) parentEntity;

				newEntity = new Organization();
				newEntity.ParentOrganization = owner;
			}
			else if(parentEntity is IElement)
			{
				IElement owner = (IElement) parentEntity;

				newEntity = new Organization();
				owner.AddItemToOwnedElements(newEntity);
			}
			else if(typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// A wrapper is unwrapped and the type tests run again on the wrapped instance.
				newEntity = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
			}

			// Stays null when the parent is neither an Organization, an IElement nor a wrapper
			// around one.
			return newEntity;
		}
	}
}
