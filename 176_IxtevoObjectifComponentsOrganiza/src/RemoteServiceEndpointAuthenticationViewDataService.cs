/*
 * Maps RemoteServiceEndpointAuthentication entities to and from their view data, and creates new
 * ones under a project. CopyFromEntity copies the endpoint URL, name and service URL plus the
 * owning project's id, or only the parent's id when there is no entity. CopyToEntity writes the
 * same three fields back and saves. CreateEntity attaches a new authentication to a Project
 * parent, unwrapping IDomainEntityWrapper parents first.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDataServices
{
    /// <summary>
    /// RemoteServiceEndpointAuthenticationViewData's view data service
    /// </summary>
    public class RemoteServiceEndpointAuthenticationViewDataService : EntityViewDataServiceBase<RemoteServiceEndpointAuthenticationViewData,
        RemoteServiceEndpointAuthentication>
    {
        protected override void CopyFromEntity(RiaSession session, RemoteServiceEndpointAuthenticationViewData resultViewData, object parentEntity, RemoteServiceEndpointAuthentication sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.ServiceEndpointUrl = sourceEntity.ServiceEndpointUrl;
                resultViewData.Name = sourceEntity.Name;
                resultViewData.ServiceUrl = sourceEntity.ServiceUrl;

                // The owner id stays unset when the authentication has no project.
                if (sourceEntity.Project != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Project);
                }
            }
            else if (parentEntity != null)
            {
                // With no entity, only the owner id is filled, from the parent; the URLs and name
                // keep their defaults.
                resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
            }
          
        }

        protected override void CopyToEntity(RiaSession session, RemoteServiceEndpointAuthentication targetEntity, RemoteServiceEndpointAuthenticationViewData sourceViewData)
        {
            // All three fields are overwritten, so a null in the view data clears the entity's
            // value; the project link is not changed here.
            targetEntity.ServiceEndpointUrl = sourceViewData.ServiceEndpointUrl;
            targetEntity.Name = sourceViewData.Name;
            targetEntity.ServiceUrl = sourceViewData.ServiceUrl;

            session.SaveOrUpdate(targetEntity);
        }

        protected override RemoteServiceEndpointAuthentication CreateEntity(RiaSession session, object parentEntity)
        {
            RemoteServiceEndpointAuthentication remoteServiceAuthentication = null;

            if (parentEntity is Project)
            {
                var project = (Project)parentEntity;
                remoteServiceAuthentication = new RemoteServiceEndpointAuthentication();
                // The new authentication is registered in the project's collection at creation; it
                // is not saved in this method.
                project.AddItemToRemoteServiceAuthentications(remoteServiceAuthentication);
             }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Wrapper parents are unwrapped and handled recursively; other parent types yield
                // null, and a null parent throws at GetType.
                remoteServiceAuthentication = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return remoteServiceAuthentication;
        }
    }
}
