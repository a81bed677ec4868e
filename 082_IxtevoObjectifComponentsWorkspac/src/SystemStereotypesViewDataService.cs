/*
 * Builds the stereotype list view for a project. The project's root stereotypes are filtered
 * through GetItems under the name "StereoTypes" and turned into a collection of single-stereotype
 * view data. The owner id is taken from the project's owner, or from the parent entity when there
 * is no project.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
    public class SystemStereoTypesViewDataService : EntityViewDataServiceBase<SystemStereoTypesViewData, Project>
    {
        protected override void CopyFromEntity(
          RiaSession session,
          SystemStereoTypesViewData resultViewData,
          object parentEntity,
          Project sourceEntity,
          Type entityType,
          int depth,
          IEnumerable<Filter> filter)
        {
            // This stays empty when sourceEntity is null, so StereoTypes is still assigned, with
            // no items.
            IEnumerable<IStereoType> items = new List<IStereoType>();
            if (sourceEntity != null)
            {
                items = GetItems<IStereoType>(session, session.GetRootStereoTypes(sourceEntity), "StereoTypes", filter);
            }

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }
                // A project without an owner leaves OwnerEntityId unset.
                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
            // Unlike the single-stereotype service, this uses QueryViewDataCollection rather than
            // the lazy variant at every depth, passing depth and filter through.
            resultViewData.StereoTypes = ViewDataServiceFactory.QueryViewDataCollection<SystemStereoTypeViewData>(session, items, depth, filter);
        }
    }
}
