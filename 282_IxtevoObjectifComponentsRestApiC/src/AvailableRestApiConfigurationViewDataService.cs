using Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections;
using System.Collections.Generic;
using RiaFilter = Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDataServices
{
    /// <summary>
    /// Service for <see cref="AvailableRestApiConfigurationViewData"/>
    /// </summary>
    public class AvailableRestApiConfigurationViewDataService : EntityViewDataServiceBase<AvailableRestApiConfigurationViewData, RestApiConfiguration>
    {
        #region Overrides of EntityViewDataServiceBase<AvailableRestApiConfigurationViewData, RestApiConfiguration>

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
        protected override void CopyFromEntity(RiaSession session, AvailableRestApiConfigurationViewData resultViewData, object parentEntity, RestApiConfiguration sourceEntity, Type entityType, int depth, IEnumerable<RiaFilter.Filter> filter)
        {
            // Only Name, Application and the owner id are shown to the client; other configuration
            // fields are not copied.
            if (sourceEntity != null)
            {
                // Name is read through Instance, so a configuration is expected to always have an
                // Instance.
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.Application = sourceEntity.Application;
                if (sourceEntity.Project != null)
                {
                    // The owner is the configuration's project, matching the parent used by
                    // CreateEntity.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Project);
                }
            }
            else if (parentEntity != null)
            {
                // New configurations take the owner id from the parent they will be created under.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Copy view data to entity.
        /// </summary>
        /// <param name="session">The RIA session.</param>
        /// <param name="targetEntity">The entity instance to copy to.</param>
        /// <param name="sourceViewData">The view data instance to copy from.</param>
        protected override void CopyToEntity(RiaSession session, RestApiConfiguration targetEntity, AvailableRestApiConfigurationViewData sourceViewData)
        {
            // Save selected restapi
            targetEntity.Application = sourceViewData.Application;
            // Only Application is written back; Name shown on the screen is never saved from this
            // view data.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Create new entity from parent entity.
        /// </summary>
        /// <param name="session">The RIA session.</param>
        /// <param name="parentEntity">The parent entity to create the new entity from.</param>
        /// <returns>The new entity instance.</returns>
        protected override RestApiConfiguration CreateEntity(RiaSession session, object parentEntity)
        {
            RestApiConfiguration result = null;
            // A configuration created under a project is linked through its Project property.
            if (parentEntity is Project)
            {
                Project project = (Project)parentEntity;
                result = new RestApiConfiguration(session);
                result.Project = project;
            }
            else if (parentEntity is IElement)
            {
                var parent = (IElement)parentEntity;
                result = new RestApiConfiguration(session);
                // Under an element parent the link is made through Instance.Parent and Project
                // stays unset.
                result.Instance.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Wrapped parents are unwrapped and handled by the cases above.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            // Null when the parent matches none of the cases.
            return result;
        }

        #endregion
    }
}
