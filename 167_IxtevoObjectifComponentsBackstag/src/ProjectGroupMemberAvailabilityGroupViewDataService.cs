/*
 * Maps a ProjectGroup to the group entry of a member-availability view and back, covering only the
 * group name and its owner id. CopyToEntity writes the name and saves. CreateEntity builds a group
 * attached to a Project, Pattern or element parent, unwrapping wrappers first.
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
    public class ProjectGroupMemberAvailabilityGroupViewDataService :
        EntityViewDataServiceBase<ProjectGroupMemberAvailabilityGroupViewData, ProjectGroup>
    {

        #region EntityViewDataServiceImp<ProjectGroupMemberAvailabilityGroupViewData, ProjectGroup> Members

        protected override void CopyFromEntity(RiaSession session, ProjectGroupMemberAvailabilityGroupViewData resultViewData,
                                             object parentEntity, ProjectGroup sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // With a source group, the name and owner id come from it; without one, only the owner
            // id is set, from the parent.
            if (sourceEntity != null)
            {
                //#MAPPING 10 Name
                resultViewData.Name = sourceEntity.Name;

                
                // A group with no Owner leaves OwnerEntityId untouched.
                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Only Name flows back; the owner is not changed from the view data.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, ProjectGroup targetEntity, ProjectGroupMemberAvailabilityGroupViewData sourceViewData)
        {
            //#MAPPING 6 Name
            targetEntity.Name = sourceViewData.Name;
            session.SaveOrUpdate(targetEntity);
        }

        #endregion

        /// <summary>
        /// Branch order decides the attachment: Project sets Project, Pattern sets ParentAsPattern,
        /// IElement adds to owned elements, and a wrapper recurses on its instance. Other types
        /// give null; a null parent throws at GetType.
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
                // A wrapper around another wrapper recurses again until a matched or unmatched
                // instance is reached.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }
    }
}
