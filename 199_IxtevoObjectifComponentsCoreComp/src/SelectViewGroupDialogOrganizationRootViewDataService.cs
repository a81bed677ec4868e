/*
 * Produces the organization root node of the view-group selection dialog: name, stereotype,
 * stereotype hierarchy, owner and a ViewGroups collection. ViewDataServiceFactory loads the
 * entities that extend the ViewGroups property and turns them into view data, with grandchild
 * counts supplied only at depth 1. The reverse direction writes just the name. CreateEntity
 * attaches a new organization to a parent organization or to an owning element.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    using System;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    public class SelectViewGroupDialogOrganizationRootViewDataService : EntityViewDataServiceBase<SelectViewGroupDialogOrganizationRootViewData, Organization>
    {
        protected override void CopyFromEntity(RiaSession session, SelectViewGroupDialogOrganizationRootViewData resultViewData, object parentEntity, Organization sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Starts as an empty list and is replaced only when an organization is present.
            IEnumerable<KeyValuePair<object, Type>> viewGroupsExtendingEntity = new List<KeyValuePair<object, Type>>();
            if (sourceEntity != null)
            {
                // nameof keeps the property name passed to LoadExtendingEntities in step with the
                // ViewGroups property.
                viewGroupsExtendingEntity = ViewDataServiceFactory.LoadExtendingEntities<SelectViewGroupDialogOrganizationRootViewData>(session, nameof(SelectViewGroupDialogOrganizationRootViewData.ViewGroups), sourceEntity, filter);
            }

            IStereoType stereoType = sourceEntity?.StereoType;

            // The stereotype hierarchy is filled only when the organization exists and has a
            // stereotype.
            if (stereoType != null)
            {
                resultViewData.StereoTypeHierarchy = stereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;

                // Grandchild counts are fetched only at depth 1; at any other depth, null is
                // passed to QueryViewDataCollection.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = base.GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                // The loaded extending entities become a ViewData collection at the same depth and
                // filter.
                resultViewData.ViewGroups = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, viewGroupsExtendingEntity, depth, filter, grandChildCounts);

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // With no organization, only the owner ID is filled, taken from the parent entity.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, Organization targetEntity, SelectViewGroupDialogOrganizationRootViewData sourceViewData)
        {
            // Only the name is written back before saving.
            targetEntity.Name = sourceViewData.Name;
            session.SaveOrUpdate(targetEntity);
        }

        protected override Organization CreateEntity(RiaSession session, object parentEntity)
        {
            Organization organization = null;

            // An organization parent becomes ParentOrganization, an IElement parent takes the new
            // organization into its owned elements, and a wrapper is unwrapped and resolved again.
            if (parentEntity is Organization parentOrganization)
            {
                organization = new Organization();
                organization.ParentOrganization = parentOrganization;
            }
            else if (parentEntity is IElement element)
            {
                organization = new Organization();
                element.AddItemToOwnedElements(organization);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A null parentEntity throws NullReferenceException at GetType; any unmatched type
                // returns null.
                organization = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return organization;
        }
    }
}
