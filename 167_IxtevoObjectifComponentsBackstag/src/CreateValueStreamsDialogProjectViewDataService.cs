/*
 * Maps a Project to the project row of the value-stream creation dialog and writes the user's edit
 * back. Reading copies name, status, stereotype id, name and hierarchy, and owner id, falling back
 * to the parent's id as owner when the project does not exist yet. Writing changes only the
 * project status and saves it through the session. New projects are attached to an organization,
 * an element or the instance behind a wrapper.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class CreateValueStreamsDialogProjectViewDataService : EntityViewDataServiceBase<CreateValueStreamsDialogProjectViewData, Project>
    {
        protected override void CopyFromEntity(RiaSession session, CreateValueStreamsDialogProjectViewData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null && sourceEntity.StereoType != null)
            {
                // The hierarchy is resolved through the session from the project's stereotype, so
                // it is set only when both the project and its stereotype exist.
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.ProjectStatus = sourceEntity.ProjectStatus;

                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        protected override void CopyToEntity(RiaSession session, Project targetEntity, CreateValueStreamsDialogProjectViewData sourceViewData)
        {
            // Name and stereotype shown in the row are not written back; only the status travels
            // to the entity.
            targetEntity.ProjectStatus = sourceViewData.ProjectStatus;
            
            session.SaveOrUpdate(targetEntity);
        }

        protected override Project CreateEntity(RiaSession session, object parentEntity)
        {
            Project result = null;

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
                // A wrapper is unwrapped and its instance goes through the same organization and
                // element checks.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }

        /// <summary>
        /// Set to true so the base class's version-conflict handling is turned off for this project
        /// row.
        /// </summary>
        protected override bool IgnoreVersionConflicts => true;
    }
}
