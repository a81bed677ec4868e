/*
 * Builds the dialog data for updating an organization template from its variants, and creates or
 * saves the Organization behind it. CopyFromEntity gets the source's variants, requests
 * grand-child counts at the first expand depth, and fills the name and owner id. It then has the
 * factory map each variant to organization view data. CopyToEntity only persists the organization.
 * CreateEntity makes a new Organization under an organization or element parent, unwrapping domain
 * entity wrappers by recursion.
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
	public class UpdateOrganizationTemplateVariantDialogDataService : EntityViewDataServiceBase<UpdateOrganizationTemplateVariantDialogData, Organization>
	{
		protected override void CopyFromEntity(RiaSession session, UpdateOrganizationTemplateVariantDialogData resultViewData, object parentEntity, Organization sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			IEnumerable<Organization> allOrganizations = new List<Organization>();

			// The empty list from the line above is replaced here. With a null source, ?. yields
			// null, so the factory below receives null.
			allOrganizations = sourceEntity?.GetVariants<Organization>(session);

			if(sourceEntity != null)
			{
				// Grand-child counts are requested only at the first expand depth.
				if(depth == AppConstants.RIA_EXPAND_DEPTH_1)
				{
					EntityId sourceEntityId = session.GetEntityId(sourceEntity);
					GetGrandChildCounts(session, sourceEntityId);
				}

				resultViewData.Name = sourceEntity.Name;
				if(sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Owner);
				}
			}

			else if(parentEntity != null)
			{
				// With no organization, the parent becomes the owner.
				resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
			}

			// Each variant becomes an UpdateOrganizationTemplateOrganizationViewData, with depth
			// and filter passed on unchanged.
			resultViewData.Organizations = 
				ViewDataServiceFactory.QueryViewDataCollection<UpdateOrganizationTemplateOrganizationViewData>
				(session, allOrganizations, depth, filter);
		}
		/// <summary>
		/// Saves the organization without copying any field from the view data.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, Organization targetEntity, UpdateOrganizationTemplateVariantDialogData sourceViewData)
		{
			session.SaveOrUpdate(targetEntity);
		}
		/// <summary>
		/// Returns null for an unmatched parent; a null parent throws at parentEntity.GetType().
		/// </summary>
		protected override Organization CreateEntity(RiaSession session, object parentEntity)
		{
			Organization resultEntity = null;

			// Organization is tested before IElement, so a parent of both kinds takes the
			// ParentOrganization path.
			if(parentEntity is Organization)
			{
				Organization parentOrganizationEntity = (Organization)parentEntity;
				resultEntity = new Organization();
				resultEntity.ParentOrganization = parentOrganizationEntity;
			}
			else if(parentEntity is IElement)
			{
				IElement parentEntityAsElement = (IElement)parentEntity;
				resultEntity = new Organization();
				parentEntityAsElement.AddItemToOwnedElements(resultEntity);
			}
			else if(typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Recurses on the wrapped instance, one wrapper level per call.
				resultEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return resultEntity;
		}
	}
}
