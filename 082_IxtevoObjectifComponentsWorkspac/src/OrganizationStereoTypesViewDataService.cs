/*
 * Builds an organization's stereotype view data. It collects the organization's root stereotypes
 * through GetItems under the "StereoTypes" key with the caller's filter, records the owner's
 * entity id, and hands the stereotypes to the view data factory to build SystemStereoTypeViewData
 * items. Only at depth 1 does it also ask for grandchild counts of the organization.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices {
    using System;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using Ixtevo.RiaFramework.RiaViewData;

    public class OrganizationStereoTypesViewDataService : EntityViewDataServiceBase<OrganizationStereoTypesViewData, Organization> {
        protected override void CopyFromEntity(RiaSession session, OrganizationStereoTypesViewData resultViewData,
                object parentEntity, Organization sourceEntity,
                Type entityType, int depth, IEnumerable<Filter> filter) {

            // Starts as an empty list so that the factory still gets a collection when
            // sourceEntity is null.
            IEnumerable<IStereoType> stereoTypeEntities = new List<IStereoType>();
            if (sourceEntity != null) {
                stereoTypeEntities = GetItems<IStereoType>(session, IStereoTypeExtension.GetRootStereoTypes(session, sourceEntity),
                    "StereoTypes", filter);
            }

            if (sourceEntity != null) {
                // Counts are requested only for the top-level request, keyed by the organization's
                // entity id.
                if (depth == 1) {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    this.GetGrandChildCounts(session, entityId);
                }

                if (sourceEntity.Owner != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            } else if (parentEntity != null) {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            resultViewData.StereoTypes = ViewDataServiceFactory.QueryViewDataCollection<SystemStereoTypeViewData>(session,
                stereoTypeEntities, depth, filter);
        }
    }
}
