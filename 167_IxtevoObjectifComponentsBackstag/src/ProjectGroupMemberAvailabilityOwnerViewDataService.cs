/*
 * Maps a ProjectGroup to the owner entry of a member-availability view, which carries only the
 * owner's entity id. Reading takes the id from the group's Owner, or from the parent when there is
 * no group; writing copies nothing and only saves the group. CreateEntity attaches a new group to
 * a Project, Pattern or element parent.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class ProjectGroupMemberAvailabilityOwnerViewDataService :
        EntityViewDataServiceBase<ProjectGroupMemberAvailabilityOwnerViewData, ProjectGroup>
    {

        #region EntityViewDataServiceImp<ProjectGroupMemberAvailabilityOwnerViewData, ProjectGroup> Members

        protected override void CopyFromEntity(RiaSession session, ProjectGroupMemberAvailabilityOwnerViewData resultViewData,
                                             object parentEntity, ProjectGroup sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // OwnerEntityId is the only field set; a group without an Owner leaves it as it was.
            if (sourceEntity != null)
            {
                
                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                
            }
            else if (parentEntity != null)
            {
                // No group yet: the parent itself is recorded as the owner.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// No view-data field is copied back; the call only passes the entity to SaveOrUpdate.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, ProjectGroup targetEntity, ProjectGroupMemberAvailabilityOwnerViewData sourceViewData)
        {
            session.SaveOrUpdate(targetEntity);
        }

        #endregion

        /// <summary>
        /// Tries Project, Pattern, IElement and wrapper in that order and returns null for any
        /// other parent; a null parent throws at GetType.
        /// </summary>
        protected override ProjectGroup CreateEntity(RiaSession session, object parentEntity)
        {
            ProjectGroup entity = null;

            if (parentEntity is Project)
            {
                Project project = (Project)parentEntity;
                entity = new ProjectGroup();
                entity.Project = project;
            }
            else if (parentEntity is Pattern)
            {
                Pattern pattern = (Pattern)parentEntity;
                entity = new ProjectGroup();
                entity.ParentAsPattern = pattern;
            }
            else if (parentEntity is IElement)
            {
                IElement element = (IElement)parentEntity;
                entity = new ProjectGroup();
                element.AddItemToOwnedElements(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Unwraps and recurses, so wrapped parents follow the same branches.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }
    }
}
