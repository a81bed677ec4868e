/*
 * Fills a project node of the export organization dialog with its name, its stereotype hierarchy,
 * id and name, and its owner's id. Without a project, the owner id comes from the parent passed
 * in. No child collections are built below projects.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDataServices
{
    public class ExportOrganizationDialogProjectViewDataService : EntityViewDataServiceBase<ExportOrganizationDialogProjectViewData, Project>
    {
        protected override void CopyFromEntity(RiaSession session, ExportOrganizationDialogProjectViewData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                // The id and name stay unset when the project has no stereotype.
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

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
