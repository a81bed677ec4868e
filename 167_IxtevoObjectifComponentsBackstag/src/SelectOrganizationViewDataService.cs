/*
 * Turns an organization into a node for the organization picker. The node gets the organization's
 * name, its stereotype id, name and hierarchy, its owner's id, and its child organizations as
 * nodes of the same type. With no source, only the parent's id is recorded as owner. Grand-child
 * counts are fetched only at depth 1 and handed to the child collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class SelectOrganizationViewDataService : EntityViewDataServiceBase<SelectOrganizationViewData, Organization>
    {
        protected override void CopyFromEntity(RiaSession session, SelectOrganizationViewData resultViewData, object parentEntity, Organization sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var grandChildDepth = Math.Max(0, depth - 1);
            IEnumerable<Organization> organizations = new List<Organization>();

            if(sourceEntity != null)
            {
                // GetItems receives the property name and the caller's filter along with the
                // children, so the filter can narrow which child organizations appear.
                organizations = GetItems<Organization>(session, sourceEntity.ChildOrganizations, "ChildOrganizations", filter);
            }

            if(sourceEntity != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // At any depth other than 1, grandChildCounts stays null and is passed on as null.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);

                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Name;


                if (sourceEntity.StereoType != null)
                {
                    // Both stereotype fields stay unset when the organization has no stereotype.
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
          
                // The children use this same view-data type and receive the same depth and filter,
                // plus the counts fetched above.
                resultViewData.ChildOrganizations = ViewDataServiceFactory.QueryViewDataCollection<SelectOrganizationViewData>(session, organizations, depth, filter, grandChildCounts);

                if(sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if(parentEntity != null)
            {
                // With a null source, the parent's id fills OwnerEntityId. With both null, nothing
                // is set.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }
    }
}
