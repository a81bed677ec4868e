/*
 * Fills the owner reference of project revision menu view data: when a project is given, its
 * owner's entity ID is used, and when no project is given, the parent entity's ID is used instead.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class ProjectRevisionMenuViewDataService : EntityViewDataServiceBase<ProjectRevisionMenuViewData, Project>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            ProjectRevisionMenuViewData resultViewData,
            object parentEntity,
            Project sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // A project without an owner leaves OwnerEntityId untouched; the parent entity is
                // consulted only when the project itself is null.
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
