/*
 * Maps project users to rows of a project group's member list and back. CopyFromEntity fills the
 * user, database-user and owner ids, the name and login, and an IsCurrentUser flag. CopyToEntity
 * writes back only the database-user link and saves. CreateEntity builds a new project user and
 * attaches it to a project, to an element, or to the entity inside a wrapper.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    [LoggedInServiceRequirement]
    public class ProjectGroupMemberUserViewDataService : EntityViewDataServiceBase<ProjectGroupMemberUserViewData, ProjectUser>
    {
        protected override void CopyFromEntity(RiaSession session, ProjectGroupMemberUserViewData resultViewData, object parentEntity, ProjectUser sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null && sourceEntity.User != null)
            {
                // True only when the member's database user equals the database user logged into
                // this session.
                resultViewData.IsCurrentUser = sourceEntity.User.DatabaseUser == session.GetDatabaseUser();
            }

            if (sourceEntity != null)
            {
                if (sourceEntity.User != null)
                {
                    // A User without a database user leaves the name, login and database-user id
                    // unset, but its own UserId is still filled below.
                    if (sourceEntity.User.DatabaseUser != null)
                    {
                        resultViewData.DatabaseUserFullName = sourceEntity.User.DatabaseUser.FullName;
                        resultViewData.DatabaseUserId = EntityService.GetEntityId(session, sourceEntity.User.DatabaseUser);
                        resultViewData.DatabaseUserLogin = sourceEntity.User.DatabaseUser.Login;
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

        protected override void CopyToEntity(RiaSession session, ProjectUser targetEntity, ProjectGroupMemberUserViewData sourceViewData)
        {
            if (targetEntity.User != null)
            {
                // Only the database-user link is written back, looked up by the id sent from the
                // client. A project user with no User is just saved.
                targetEntity.User.DatabaseUser = EntityService.QueryEntity<DatabaseUser>(session, sourceViewData.DatabaseUserId);
            }
            session.SaveOrUpdate(targetEntity);
        }

        protected override ProjectUser CreateEntity(RiaSession session, object parentEntity)
        {
            ProjectUser result = null;
            // Parents are tested in order: a project is linked directly as the new project user's
            // Project, and an element adopts it as an owned element.
            if (parentEntity is Project)
            {
                Project project = (Project) parentEntity;
                result = new ProjectUser();
                result.Project = project;
            }
            else if (parentEntity is IElement)
            {
                IElement projectElement = (IElement) parentEntity;
                result = new ProjectUser();
                projectElement.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and its inner instance goes through the same tests. A
                // parent that matches none of the cases yields null.
                result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance()); 
            }
            return result;
        }
    }
}
