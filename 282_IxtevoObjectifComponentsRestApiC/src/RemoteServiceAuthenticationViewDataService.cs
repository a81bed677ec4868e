using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections;
using System.Collections.Generic;
using RiaFilter = Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDataServices
{
    /// <summary>
    /// Shared login fields for all remote service authentications; the endpoint URL is added only
    /// for the endpoint subtype.
    /// </summary>
    public class RemoteServiceAuthenticationViewDataService : EntityViewDataServiceBase<RemoteServiceAuthenticationViewData, RemoteServiceAuthentication>
    {
        /// <summary>
        /// Copy entity data to view data.
        /// </summary>
        /// <param name="session">The RIA session.</param>
        /// <param name="resultViewData">The view data instance to copy to.</param>
        /// <param name="parentEntity">The parent entity of the source entity.</param>
        /// <param name="sourceEntity">The source entity.</param>
        /// <param name="entityType">The type of the entity instance.</param>
        /// <param name="depth">The fill depth.</param>
        /// <param name="filter">The filter that selects child entities to copy.</param>
        protected override void CopyFromEntity(RiaSession session, RemoteServiceAuthenticationViewData resultViewData, object parentEntity, RemoteServiceAuthentication sourceEntity, Type entityType, int depth, IEnumerable<RiaFilter.Filter> filter)
        {
            // Set Url
            RemoteServiceEndpointAuthentication serviceEndpointEntity = sourceEntity as RemoteServiceEndpointAuthentication;
            // The URL is set only when the entity is the endpoint subtype; otherwise Url stays
            // unset.
            if (serviceEndpointEntity != null)
            {
                // The view's Url comes from ServiceEndpointUrl, not ServiceUrl, which is copied
                // separately below.
                resultViewData.Url = serviceEndpointEntity.ServiceEndpointUrl;
            }

            if (sourceEntity != null)
            {
                // Secrets and tokens are never copied to this view data.
                resultViewData.Name = sourceEntity.Name;
                resultViewData.ServiceUrl = sourceEntity.ServiceUrl;
                resultViewData.ClientId = sourceEntity.ClientId;
                if (sourceEntity.Project != null)
                {
                    // The owner is the project that holds this authentication.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Project);
                }
            }
            else if (parentEntity != null)
            {
                // For a new record the owner id comes from the parent.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Copy view data to entity.
        /// </summary>
        /// <param name="session">The RIA session.</param>
        /// <param name="targetEntity">The entity instance to copy to.</param>
        /// <param name="sourceViewData">The view data instance to copy from.</param>
        protected override void CopyToEntity(RiaSession session, RemoteServiceAuthentication targetEntity, RemoteServiceAuthenticationViewData sourceViewData)
        {
            // Only the shared fields are written; the endpoint URL and secret are left unchanged
            // here.
            targetEntity.Name = sourceViewData.Name;
            targetEntity.ServiceUrl = sourceViewData.ServiceUrl;
            targetEntity.ClientId = sourceViewData.ClientId;
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Create new entity from parent entity.
        /// </summary>
        /// <param name="session">The RIA session.</param>
        /// <param name="parentEntity">The parent entity to create the new entity from.</param>
        /// <returns>The new entity instance.</returns>
        protected override RemoteServiceAuthentication CreateEntity(RiaSession session, object parentEntity)
        {
            RemoteServiceAuthentication result = null;
            // Always creates the base type, never the endpoint subtype, and adds it to the
            // project's list.
            if (parentEntity is Project)
            {
                Project project = (Project)parentEntity;
                result = new RemoteServiceAuthentication();
                project.AddItemToRemoteServiceAuthentications(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Wrapped parents are unwrapped and retried.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            // Null for parents other than a project or a wrapper.
            return result;
        }
    }
}
