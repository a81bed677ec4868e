/*
 * Converts a ProjectGroup into its context view data and back, and creates groups under a parent.
 * CopyFromEntity copies the name and owner id and builds the ProjectGroupMembers list from the
 * group's filtered child members. CopyToEntity saves the group and then syncs that member list
 * back into the group's owned collection. The name is read but never written back here.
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
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class ProjectGroupContextViewDataService :
        EntityViewDataServiceBase<ProjectGroupContextViewData, ProjectGroup>
    {

        #region EntityViewDataServiceImp<ProjectGroupContextViewData, ProjectGroup> Members

        protected override void CopyFromEntity(RiaSession session, ProjectGroupContextViewData resultViewData,
                                             object parentEntity, ProjectGroup sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int navigationChildDepth = Math.Max(0, depth - 1);
            if (sourceEntity != null)
            {
                // Child counts are fetched only at depth 1 and stay null otherwise; either way
                // they are passed to the member collection query below.
                GrandChildCounts childCounts = null;
                if (depth == 1) 
                {
                    EntityId thisEntityId = EntityService.GetEntityId(session, sourceEntity);
                    childCounts = GetGrandChildCounts(session, thisEntityId);
                }
                //#MAPPING 6 Name
                resultViewData.Name = sourceEntity.Name;
                // GetItems reads ChildProjectGroupMembers with the given filter, using the
                // property name as a key, and its result becomes the source for the member
                // view-data collection.
                IEnumerable<ProjectGroupMember> emptyListOfProjectGroupMember = GetItems(session, sourceEntity.ChildProjectGroupMembers, "ChildProjectGroupMembers", filter);
                //#LIST ProjectGroupMembers
                //#MAPPING 8 ProjectGroupMembers
                resultViewData.ProjectGroupMembers = ViewDataServiceFactory.QueryViewDataCollection<ProjectGroupMemberAvailabilityViewData>(session, emptyListOfProjectGroupMember, depth, filter, childCounts);

                
                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                
            }
            else if (parentEntity != null)
            {
                // With no group yet, the parent's id becomes the owner id and the member list is
                // left unset.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, ProjectGroup targetEntity, ProjectGroupContextViewData sourceViewData)
        {
            // The group is saved first; SaveOwnedEntityList then gets the group, its live
            // ChildProjectGroupMembers collection and the edited list from the view data.
            session.SaveOrUpdate(targetEntity);
            //#LIST ProjectGroupMembers
            //#MAPPING 5 ProjectGroupMembers
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ChildProjectGroupMembers, sourceViewData.ProjectGroupMembers);
        }

        #endregion

        /// <summary>
        /// Attaches the new group by the parent's runtime type, tested in order Project, Pattern,
        /// IElement, then wrapper; a parent matching several is handled by the first. Unmatched
        /// types return null, and a null parent throws at GetType.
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
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }
    }
}
