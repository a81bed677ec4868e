/*
 * Fills organization nodes of the import dialog tree with the name, whether the organization is a
 * template, the owner's id, and a collection of its child organizations. Children are fetched with
 * GetItems under the current filters. They are then converted by the view data service factory to
 * this same view data type. Grandchild counts are loaded only at depth 1 and handed to that
 * conversion. Unlike the export dialog, no projects or stereotype data are copied.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDataServices
{
    public class ImportOrganizationDialogOrganizationViewDataService : EntityViewDataServiceBase<ImportOrganizationDialogOrganizationViewData, Organization>
    {
        protected override void CopyFromEntity(RiaSession session, ImportOrganizationDialogOrganizationViewData resultViewData, object parentEntity, Organization sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // create view data objects for all child items (will "recursively" invoke this method for them)
            IEnumerable<Organization> childOrganizations = new List<Organization>();
            if (sourceEntity != null)
            {
                childOrganizations = GetItems<Organization>(session, sourceEntity.ChildOrganizations, "ChildOrganizations", filter);
            }

            if (sourceEntity != null)
            {
                // IsTemplate is true only for OrganizationKind.TemplateOrganization; every other
                // kind maps to false.
                resultViewData.IsTemplate = sourceEntity.OrganizationKind == OrganizationKind.TemplateOrganization;
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandchildCounts = null;
                // At depth 1 the counts are read for this organization's own id; at any other
                // depth null is passed to the child query.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandchildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Name;
                resultViewData.ChildOrganizations = ViewDataServiceFactory.QueryViewDataCollection<ImportOrganizationDialogOrganizationViewData>(session, childOrganizations, depth, filter, grandchildCounts);

                // set parent id
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }
    }
}
