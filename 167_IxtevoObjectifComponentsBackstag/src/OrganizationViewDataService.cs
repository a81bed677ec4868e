/*
 * Maps an Organization entity to OrganizationViewData and back, and creates new organizations
 * under a parent. Reading copies the name, template status, stereotype data and owner id, then
 * converts the filtered child organizations through ViewDataServiceFactory. At depth 1 it
 * prefetches grandchild counts so the child collection gets them one step ahead. Writing stores
 * the name and stereotype, saves the entity, and then synchronizes the child organization list.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class OrganizationViewDataService : EntityViewDataServiceBase<OrganizationViewData, Organization>
    {
        protected override void CopyFromEntity(RiaSession session, OrganizationViewData resultViewData, object parentEntity, Organization sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            //
            // Copy properties
            //
            int nextDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                // An organization counts as a template only when its kind is TemplateOrganization;
                // any other kind gives false.
                resultViewData.IsTemplate = sourceEntity.OrganizationKind == OrganizationKind.TemplateOrganization;
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
                resultViewData.HierarchicalOwnerId = sourceEntity.HierarchicalOwnerId;
            }

            if (sourceEntity != null)
            {
                GrandChildCounts counts = null;
                // Grandchild counts are fetched only when depth is 1 and stay null otherwise; they
                // are passed to the child collection query below.
                if (depth == 1)
                {
                    // query 1 step ahead
                    EntityId id = EntityService.GetEntityId(session, sourceEntity);
                    counts = GetGrandChildCounts(session, id);
                }

                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                // Children are read through GetItems with the "ChildOrganizations" key and the
                // caller's filter, then converted at the same depth with any prefetched counts.
                IEnumerable<Organization> childOrganizations = GetItems(session, sourceEntity.ChildOrganizations, "ChildOrganizations", filter);

                resultViewData.ChildOrganizations = ViewDataServiceFactory.QueryViewDataCollection<OrganizationViewData>(session, childOrganizations, depth, filter, counts);

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // With no source entity, as for a new organization, the owner id comes from the
                // parent entity. If that is null too, OwnerEntityId is left unset.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        protected override void CopyToEntity(RiaSession session, Organization targetEntity, OrganizationViewData sourceViewData)
        {
            // Name can not be null
            if (sourceViewData.Name == null)
            {
                // The empty string is written back into the view data as well, so both the view
                // data and the entity carry "" instead of null.
                sourceViewData.Name = string.Empty;
            }

            if (targetEntity.StereoType == null)
            {
                // Falls back to the global Organization stereotype; a stereotype chosen on the
                // screen replaces it below.
                targetEntity.StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(Organization));
            }

            targetEntity.Name = sourceViewData.Name;
            // If the view data names a stereotype that the query finds, it replaces the current or
            // fallback one. Otherwise the entity keeps its stereotype.
            IStereoType chosenStereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            if (chosenStereoType != null)
            {
                targetEntity.StereoType = chosenStereoType;
            }

            // The organization is saved before its owned children are synchronized with the view
            // data's ChildOrganizations list.
            session.SaveOrUpdate(targetEntity);

            //
            // Copy ownedelements
            //
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ChildOrganizations,
                sourceViewData.ChildOrganizations);
        }

        protected override Organization CreateEntity(RiaSession session, object parentEntity)
        {
            Organization organization = null;
            // Organization is tested before IElement, so an organization parent is linked through
            // ParentOrganization even if it would also match the later branch.
            if (parentEntity is Organization)
            {
                Organization parentOrganization = ((Organization)parentEntity);
                organization = new Organization();
                organization.ParentOrganization = parentOrganization;
            }
            else if (parentEntity is IElement)
            {
                IElement parentElement = ((IElement)parentEntity);
                organization = new Organization();
                parentElement.AddItemToOwnedElements(organization);
            }
            else if (parentEntity != null && typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapped parent is unwrapped and the method recurses on the inner instance. A
                // null or unmatched parent returns null.
                organization = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return organization;
        }
    }
}
