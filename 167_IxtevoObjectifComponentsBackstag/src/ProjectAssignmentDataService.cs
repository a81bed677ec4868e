/*
 * Builds the assignment row for a Project: its stereotype hierarchy, its name and the id of its
 * owner. When no Project is given, the hierarchy is blank and the owner id comes from the parent
 * entity instead, so a new row can still be tied to its container.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class ProjectAssignmentDataService : EntityViewDataServiceBase<ProjectAssignmentData, Project>
    {
        protected override void CopyFromEntity(RiaSession session, ProjectAssignmentData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // With no entity the hierarchy is set to an empty string rather than left null, so the
            // view always carries a value.
            if (sourceEntity == null)
            {
                resultViewData.StereoTypeHierarchy = string.Empty;
            }
            else
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                // A Project without an Owner leaves OwnerEntityId unset; the parent entity is used
                // only when the Project itself is missing.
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
