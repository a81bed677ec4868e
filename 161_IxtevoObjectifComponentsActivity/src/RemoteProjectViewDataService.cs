/*
 * Maps remote project references, which link a local project to a remote project through a service
 * authentication, between entities and view data. Reading flattens the authentication's
 * identifier, name and URLs into the view data and resolves the owner from the local project.
 * Writing copies the name and UUID, then decides whether to clear, replace or edit the
 * authentication, and saves. Creation adds a new reference to a parent project, unwrapping domain
 * entity wrappers first.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;



namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class RemoteProjectViewDataService
        : EntityViewDataServiceBase<RemoteProjectViewData, RemoteProject>
    {
        protected override void CopyFromEntity( RiaSession session, RemoteProjectViewData resultViewData, Object parentEntity, RemoteProject sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // This is set before the null check, so even a view data built only from a parent
            // carries the ProjectReference stereotype.
            resultViewData.StereoTypeHierarchy = "ProjectReference";
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.RemoteProjectUuid = sourceEntity.RemoteProjectUuid;
                if (sourceEntity.ServiceAuthentication != null)
                {
                    resultViewData.ServiceAuthenticationId = EntityService.GetEntityId(session, sourceEntity.ServiceAuthentication);
                    resultViewData.ServiceAuthenticationServiceEndpointUrl = sourceEntity.ServiceAuthentication.ServiceEndpointUrl;
                    resultViewData.ServiceAuthenticationName = sourceEntity.ServiceAuthentication.Name;
                    resultViewData.ServiceAuthenticationServiceUrl = sourceEntity.ServiceAuthentication.ServiceUrl;
                }
              IElement parentElement = sourceEntity.Project;
                if (parentElement != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentElement);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }
        protected override void CopyToEntity(RiaSession session, RemoteProject targetEntity, RemoteProjectViewData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;
            targetEntity.RemoteProjectUuid = sourceViewData.RemoteProjectUuid;
          // Captures the current authentication id for comparison; a reference with no
          // authentication yields null.
          EntityId currentServiceAuthenticationId = targetEntity.ServiceAuthentication == null ? null : EntityService.GetEntityId(session, targetEntity.ServiceAuthentication);
            // Four cases are checked in order. A null id clears the link. An id for a different
            // entity, ignoring version, loads that entity and relinks. An id that compares equal
            // with == to the current one edits the linked authentication's fields and saves it. An
            // id for the same entity that is not equal with == is rejected as a version conflict.
            if (sourceViewData.ServiceAuthenticationId == null)
            {
                targetEntity.ServiceAuthentication = null;
            }
            else if (!sourceViewData.ServiceAuthenticationId.EqualsIgnoreVersion(currentServiceAuthenticationId))
            {
                targetEntity.ServiceAuthentication = EntityService.QueryEntity<RemoteServiceEndpointAuthentication>(session, sourceViewData.ServiceAuthenticationId);
            }
            else if (currentServiceAuthenticationId == sourceViewData.ServiceAuthenticationId)
            {
                targetEntity.ServiceAuthentication.ServiceEndpointUrl = sourceViewData.ServiceAuthenticationServiceEndpointUrl;
                targetEntity.ServiceAuthentication.Name = sourceViewData.ServiceAuthenticationName;
                targetEntity.ServiceAuthentication.ServiceUrl = sourceViewData.ServiceAuthenticationServiceUrl;
                session.SaveOrUpdate(targetEntity.ServiceAuthentication);
            }
            else
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }
            // The reference is saved only after the authentication branch, so a thrown conflict
            // leaves it unsaved.
            session.SaveOrUpdate(targetEntity);
        }
        protected override RemoteProject CreateEntity(RiaSession session, object parentEntity)
        {
         RemoteProject result = null;
            // A Project parent gets the new reference added to its remote project references. A
            // wrapper is unwrapped and passed back into this method, and any other parent yields
            // null. The parent must be non-null, because the wrapper check calls GetType on it.
            if (parentEntity is Project)
            {
              Project project = (Project) parentEntity;
                result = new RemoteProject();
                project.AddItemToRemoteProjectReferences(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }
    }
}
