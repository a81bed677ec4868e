/*
 * Turns an organization into a node for the project picker. The node gets the organization's name,
 * its stereotype id, name and hierarchy, its owner's id, and two child collections:
 * sub-organizations as nodes of the same type and projects as SelectProjectsProjectViewData items.
 * Both child lists come from GetItems with the caller's filter. With no source, only the parent's
 * id is recorded as owner.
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
    public class SelectProjectsOrganizationViewDataService : EntityViewDataServiceBase<SelectProjectsOrganizationViewData, Organization>
    {
        protected override void CopyFromEntity(RiaSession session, SelectProjectsOrganizationViewData resultViewData, object parentEntity, Organization sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var grandChildDepth = Math.Max(0, depth - 1);
            IEnumerable<Organization> organizations = new List<Organization>();

            if(sourceEntity != null)
            {
                // The property name and the filter are passed along, so the caller's filter can
                // narrow the child organizations.
                organizations = GetItems<Organization>(session, sourceEntity.ChildOrganizations, "ChildOrganizations", filter);
            }

            IEnumerable<Project> projects = new List<Project>();

            if(sourceEntity != null)
            {
                // Projects are gathered the same way under the name "Projects", so one filter can
                // apply to both child lists.
                projects = GetItems<Project>(session, sourceEntity.Projects, "Projects", filter);
            }

            if(sourceEntity != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Counts are fetched only at depth 1. At other depths null is passed to both child
                // collections.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);

                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Name;


                // Both stereotype fields stay unset when the organization has no stereotype.
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
          
                // The sub-organizations reuse this view-data type, with the same depth, filter and
                // counts, so each level holds the same two lists.
                resultViewData.ChildOrganizations = ViewDataServiceFactory.QueryViewDataCollection<SelectProjectsOrganizationViewData>(session, organizations, depth, filter, grandChildCounts);
                // The projects receive the same counts object as the sub-organizations.
                resultViewData.ChildProjects = ViewDataServiceFactory.QueryViewDataCollection<SelectProjectsProjectViewData>(session, projects, depth, filter, grandChildCounts);

                if(sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if(parentEntity != null)
            {
                // With a null source, the parent's id fills OwnerEntityId. With both null, the
                // view data is left untouched.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }
    }
}
