/*
 * Maps a ProjectUser to the user entry of a member-availability view: the linked User's id, its
 * DatabaseUser's id and full name, and the owner id. CopyToEntity walks the same chain back with
 * version checks. It relinks User or DatabaseUser when the view data names a different entity,
 * clears them when the id is null, or edits the full name when the ids match. An id that matches
 * ignoring version but fails == raises a version-conflict exception. CreateEntity attaches a new
 * ProjectUser to a Project or element parent.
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
    public class ProjectGroupMemberAvailabilityUserViewDataService :
        EntityViewDataServiceBase<ProjectGroupMemberAvailabilityUserViewData, ProjectUser>
    {

        #region EntityViewDataServiceImp<ProjectGroupMemberAvailabilityUserViewData, ProjectUser> Members

        protected override void CopyFromEntity(RiaSession session, ProjectGroupMemberAvailabilityUserViewData resultViewData,
                                             object parentEntity, ProjectUser sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // Each level is null-guarded; a missing User or DatabaseUser leaves the matching
                // view-data fields unset.
                if (sourceEntity.User != null)
                {
                    if (sourceEntity.User.DatabaseUser != null)
                    {
                        resultViewData.DatabaseUserFullName = sourceEntity.User.DatabaseUser.FullName;
                        resultViewData.DatabaseUserId = EntityService.GetEntityId(session, sourceEntity.User.DatabaseUser);
                    }
                    resultViewData.UserId = EntityService.GetEntityId(session, sourceEntity.User);
                }

                
                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, ProjectUser targetEntity, ProjectGroupMemberAvailabilityUserViewData sourceViewData)
        {
            // Null when no User is linked; used below to tell relink, edit and conflict apart.
            EntityId targetEntity_UserId = targetEntity.User == null ? null : EntityService.GetEntityId(session, targetEntity.User);
            // Example: a null view UserId clears the link; the id of another user loads that User
            // by id and skips the nested DatabaseUser edit; the same id passing == goes on to the
            // nested checks.
            if (sourceViewData.UserId == null)
            {
                targetEntity.User = null;
            }
            else if (!sourceViewData.UserId.EqualsIgnoreVersion(targetEntity_UserId)) 
            {
                //#MAPPING 10 User nested in ProjectUser
                targetEntity.User = EntityService.QueryEntity<User>(session, sourceViewData.UserId);
            }
            else if (targetEntity_UserId == sourceViewData.UserId)
            {
                // The same three-way check repeats one level down for the User's DatabaseUser.
                EntityId targetEntity_User_DatabaseUserId = targetEntity.User.DatabaseUser == null ? null : EntityService.GetEntityId(session, targetEntity.User.DatabaseUser);
                if (sourceViewData.DatabaseUserId == null)
                {
                    targetEntity.User.DatabaseUser = null;
                }
                else if (!sourceViewData.DatabaseUserId.EqualsIgnoreVersion(targetEntity_User_DatabaseUserId)) 
                {
                    //#MAPPING 009 Database nested in User
                    targetEntity.User.DatabaseUser = EntityService.QueryEntity<DatabaseUser>(session, sourceViewData.DatabaseUserId);
                }
                else if (targetEntity_User_DatabaseUserId == sourceViewData.DatabaseUserId)
                {
                    //#MAPPING 6 FullName
                    targetEntity.User.DatabaseUser.FullName = sourceViewData.DatabaseUserFullName;
                    session.SaveOrUpdate(targetEntity.User.DatabaseUser);
                }
                else
                {
                    // Thrown before any save in this method runs, when the DatabaseUser ids match
                    // ignoring version but fail ==.
                    throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
                }
                // Saves follow the nested edits: the DatabaseUser when its name was edited, then
                // the User, then the ProjectUser at the end.
                session.SaveOrUpdate(targetEntity.User);
            }
            else
            {
                // The same conflict at the User level, raised before any save.
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }
            session.SaveOrUpdate(targetEntity);
        }

        #endregion

        /// <summary>
        /// There is no Pattern branch here: only Project, IElement and wrappers are handled. Other
        /// parents return null, and a null parent throws at GetType.
        /// </summary>
        protected override ProjectUser CreateEntity(RiaSession session, object parentEntity)
        {
            ProjectUser entity = null;

            if (parentEntity is Project)
            {
                Project project = (Project)parentEntity;
                entity = new ProjectUser();
                entity.Project = project;
            }
            else if (parentEntity is IElement)
            {
                IElement element = (IElement)parentEntity;
                entity = new ProjectUser();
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
