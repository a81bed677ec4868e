/*
 * Maps a Project to and from the confirm-project row of the value-stream creation dialog. Reading
 * copies short name, name and owner id, or takes the owner id from the parent entity when no
 * project exists yet. Writing copies short name and name back and saves the project through the
 * session. New projects are built under an organization, an element, or the instance behind a
 * wrapper.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class CreateValueStreamsDialogConfirmProjectViewDataService : EntityViewDataServiceBase<CreateValueStreamsDialogConfirmProjectViewData, Project>
    {
        protected override void CopyFromEntity(RiaSession session, CreateValueStreamsDialogConfirmProjectViewData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int newDepth = Math.Max(0, depth - 1);
            object createProjectDialog = null;

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);

                    GrandChildCounts grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.ShortName = sourceEntity.ShortName;
                resultViewData.Name = sourceEntity.Name;

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // With no project yet, the row is being set up for a new one, so the parent
                // supplies the owner id.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }

            if (createProjectDialog != null)
            {
                resultViewData.CreateProjectDialog = ViewDataServiceFactory.QueryViewData<CreateValueStreamsDialogCreateProjectDialogData>(session, createProjectDialog, newDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, Project targetEntity, CreateValueStreamsDialogConfirmProjectViewData sourceViewData)
        {
            targetEntity.ShortName = sourceViewData.ShortName;
            targetEntity.Name = sourceViewData.Name;

            // Only short name and name are written back; the owner is left as it is.
            session.SaveOrUpdate(targetEntity);
        }

        protected override Project CreateEntity(RiaSession session, object parentEntity)
        {
            Project result = null;

            // The organization check runs first, so a parent that is both an organization and an
            // element becomes the parent organization rather than receiving the project as an
            // owned element.
            if (parentEntity is Organization)
            {
                Organization parentOrganization = (Organization)parentEntity;
                result = new Project();
                result.ParentOrganization = parentOrganization;
            }
            else if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)parentEntity;
                result = new Project();
                parentElement.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the same checks rerun on its instance; a parent
                // matching no branch leaves the result null.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }

    }
}
