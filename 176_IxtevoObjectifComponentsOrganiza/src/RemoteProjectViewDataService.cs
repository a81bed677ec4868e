/*
 * Maps remote project references between the RemoteProject entity, its revision and
 * RemoteProjectViewData, and creates new references under a project. Both read paths copy the
 * name, the uuid and the linked service authentication's id and name. CopyFromEntity also sets the
 * owner id, taken from the entity's project or, when there is no entity, from the parent.
 * CopyToEntity writes back the name and uuid, then clears, switches or renames the authentication
 * depending on how its id compares with the current link, and saves the reference.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDataServices
{
    /// <summary>
    /// RemoteProjectViewData's view data service
    /// </summary>
    public class RemoteProjectViewDataService : EntityAndRevisionViewDataServiceBase<RemoteProjectViewData, RemoteProject, RemoteProjectRevision>
    {
        /// <summary>
        /// When the authentication is null, ServiceAuthenticationId and ServiceAuthenticationName
        /// are left as they are on the view data rather than cleared.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, RemoteProjectViewData resultViewData, object parentEntity, RemoteProject sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.RemoteProjectUuid = sourceEntity.RemoteProjectUuid;

                if (sourceEntity.ServiceAuthentication != null)
                {
                    resultViewData.ServiceAuthenticationId = session.GetEntityId(sourceEntity.ServiceAuthentication);
                    resultViewData.ServiceAuthenticationName = sourceEntity.ServiceAuthentication.Name;
                }
                
                if (sourceEntity.Project != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Project);
                }
            }
            else if (parentEntity != null)
            {
                // With no source entity, only the owner id is filled, taken from the parent; the
                // other fields keep their defaults.
                resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
            }
          
        }

        protected override void CopyToEntity(RiaSession session, RemoteProject targetEntity, RemoteProjectViewData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;
            targetEntity.RemoteProjectUuid = sourceViewData.RemoteProjectUuid;

            // Id of the current link, or null when there is none; it is compared below to decide
            // whether to clear, switch, rename or reject.
            var currentAuthenticationId = targetEntity.ServiceAuthentication == null ? null : session.GetEntityId(targetEntity.ServiceAuthentication);
            if (sourceViewData.ServiceAuthenticationId == null)
            {
                targetEntity.ServiceAuthentication = null;
            }
            else if (!sourceViewData.ServiceAuthenticationId.EqualsIgnoreVersion(currentAuthenticationId))
            {
                // The ids differ even ignoring version, so the link is switched to the entity
                // loaded for the new id; the previously linked authentication is not modified.
                targetEntity.ServiceAuthentication = session.QueryEntity<RemoteServiceEndpointAuthentication>(sourceViewData.ServiceAuthenticationId);
            }
            else if (currentAuthenticationId == sourceViewData.ServiceAuthenticationId)
            {
                // The id also passes the == check, so the link stays and the linked
                // authentication's name is overwritten and saved in its own SaveOrUpdate call.
                targetEntity.ServiceAuthentication.Name = sourceViewData.ServiceAuthenticationName;
                session.SaveOrUpdate(targetEntity.ServiceAuthentication);
            }
            else
            {
                // Reached when the ids match ignoring version but == does not hold; this is
                // reported as an entity version conflict, and the throw skips the final save.
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }
            session.SaveOrUpdate(targetEntity);
        }

        protected override RemoteProject CreateEntity(RiaSession session, object parentEntity)
        {
            RemoteProject remoteProject = null;

            // Any parent that is neither a Project nor a wrapper gives null; a null parent fails
            // at the GetType call below.
            if (parentEntity is Project)
            {
                var project = (Project)parentEntity;
                remoteProject = new RemoteProject();
                project.AddItemToRemoteProjectReferences(remoteProject);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Unwraps the wrapper and recurses, so the Project test is applied to the wrapped
                // instance, and nested wrappers are unwrapped in turn.
                remoteProject = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return remoteProject;
        }

        protected override void CopyFromEntityRevision(RiaSession session, RemoteProjectViewData resultViewData, object parentEntity, RemoteProjectRevision sourceEntity, Int32 depth, IEnumerable<Filter> filter)
        {
            // Unlike CopyFromEntity, a null revision leaves the view data untouched, and
            // OwnerEntityId is never set here.
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.RemoteProjectUuid = sourceEntity.RemoteProjectUuid;

                if (sourceEntity.ServiceAuthentication != null)
                {
                    resultViewData.ServiceAuthenticationId = session.GetEntityId(sourceEntity.ServiceAuthentication);
                    resultViewData.ServiceAuthenticationName = sourceEntity.ServiceAuthentication.Name;
                }
            }
        }
    }
}
