/*
 * Fills the stereotype selection dialog with the root stereotypes, filtered by GetItems under the
 * collection name StereoTypes and turned into SystemStereoTypeSimpleViewData. It also sets an
 * owner id, taken from the source project's owner or, when there is no project, from the parent.
 * The stereotype list is loaded the same way whether or not a project is given, because
 * GetRootStereoTypes is called with null rather than with the project.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class SelectStereoTypesDialogDataService : EntityViewDataServiceBase<SelectStereoTypesDialogData, Project>
    {
        protected override void CopyFromEntity(RiaSession session, SelectStereoTypesDialogData resultViewData,
                                               object parentEntity, Project sourceEntity,
                                               Type entityType, int depth,                     
                                               IEnumerable<Filter> filter)
        {
            int depth2 = Math.Max(0, depth - 1);

            IEnumerable<IStereoType> stereoTypes = new List<IStereoType>();

            stereoTypes = GetItems(session, IStereoTypeExtension.GetRootStereoTypes(session, null), "StereoTypes", filter);

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    // Also retrieve the number of children of the child objects
                    // This method is not available when using ChildCounts, so we still need to use GrandChildCounts for this
                    // When using ChildCounts, it is always done in the LoadChildCounts method and not the CopyFromEntity method
                    EntityId parentId = EntityService.GetEntityId(session, sourceEntity);
                    GrandChildCounts grandChildCounts = GetGrandChildCounts(session, parentId);
                }

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            // The collection is assigned after the owner branches and with the full depth, so it
            // is filled even when both source and parent are null.
            resultViewData.StereoTypes = ViewDataServiceFactory.QueryViewDataCollection<SystemStereoTypeSimpleViewData>(session, stereoTypes, depth, filter);
        }
    }
}
