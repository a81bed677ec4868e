using Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Constants;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using RiaFilter = Ixtevo.RiaFramework.RiaFilter;


namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDataServices
{
    /// <summary>
    /// Data service for <see cref="RestApiSynchronizationDialogData"/>.
    /// </summary>
    public class RestApiSynchronizationDialogDataService : EntityViewDataServiceBase<RestApiSynchronizationDialogData, Project>
    {
        #region Overrides of EntityViewDataServiceBase<RestApiSynchronizationDialogData, Project>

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
        protected override void CopyFromEntity(RiaSession session, RestApiSynchronizationDialogData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<RiaFilter.Filter> filter)
        {
            // Create new list
            IEnumerable<RestApiConfiguration> itemsToUpdate = new List<RestApiConfiguration>();

            // Same loading as the configurations pane; the only difference is the issue-tracker
            // filter below.
            if (sourceEntity != null)
            {
                // Get items from entities. Filters out all items that currently need update via "GetItems" method.
                itemsToUpdate = GetItems(
                    session,
                    sourceEntity.GetRestApiConfigurations(session),
                    "RestApiConfigurations",
                    filter);
            }

            // Only select Jira configurations
            if(sourceEntity != null)
            {
                // Lazily filters to issue-tracker configurations by Application, so the dialog
                // never lists other kinds. The filter runs when the collection is queried.
                itemsToUpdate = itemsToUpdate.Where(c => RestApiApplicationConstants.IsJiraConfiguration(c.Application));
            }

            if (sourceEntity != null)
            {
                // Get child count per item
                GrandChildCounts grandChildCounts = null;
                // Counts are for the whole project, taken before the issue-tracker filter, so they
                // may cover configurations not shown.
                if (depth == 1)
                {
                    // The counts are keyed by the project's own entity id.
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                // Copy items to view datas
                resultViewData.AvailableConfigurations = ViewDataServiceFactory.QueryViewDataCollection<AvailableRestApiConfigurationViewData>(
                    session,
                    itemsToUpdate,
                    depth,
                    filter,
                    grandChildCounts);

                // A project without an owner leaves OwnerEntityId unset.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // Used when the dialog is opened for a project that does not yet exist.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Copy view data to entity.
        /// </summary>
        /// <param name="session">The RIA session.</param>
        /// <param name="targetEntity">The entity instance to copy to.</param>
        /// <param name="sourceViewData">The view data instance to copy from.</param>
        protected override void CopyToEntity(RiaSession session, Project targetEntity, RestApiSynchronizationDialogData sourceViewData)
        {
            // Save parent
            session.SaveOrUpdate(targetEntity);

            // Save/update list
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.GetRestApiConfigurations(session), sourceViewData.AvailableConfigurations);
        }

        /// <summary>
        /// Create new entity from parent entity.
        /// </summary>
        /// <param name="session">The RIA session.</param>
        /// <param name="parentEntity">The parent entity to create the new entity from.</param>
        /// <returns>The new entity instance.</returns>
        protected override Project CreateEntity(RiaSession session, object parentEntity)
        {
            Project result = null;
            // Same creation rules as the configurations pane service.
            if (parentEntity is Organization)
            {
                Organization organization = (Organization)parentEntity;
                result = new Project();
                result.ParentOrganization = organization;
            }
            else if (parentEntity is IElement)
            {
                // The parent element holds the link to the new project.
                IElement parent = (IElement)parentEntity;
                result = new Project();
                parent.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Unwrap and retry with the wrapped instance.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            // Null for parents that match no case.
            return result;
        }

        #endregion
    }
}
