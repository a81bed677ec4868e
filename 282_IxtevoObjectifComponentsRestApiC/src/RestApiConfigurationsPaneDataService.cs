using Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Constants;
using Ixtevo.RiaFramework.RiaViewData;
using RiaFilter = Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDataServices
{
    /// <summary>
    /// Data service for <see cref="RestApiConfigurationsPaneData"/>.
    /// </summary>
    public class RestApiConfigurationsPaneDataService : EntityViewDataServiceBase<RestApiConfigurationsPaneData, Project>
    {
        #region Overrides of EntityViewDataServiceBase<RestApiConfigurationsPaneData,Project>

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
        protected override void CopyFromEntity(RiaSession session, RestApiConfigurationsPaneData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<RiaFilter.Filter> filter)
        {
            // Create new list
            IEnumerable<RestApiConfiguration> itemsToUpdate = new List<RestApiConfiguration>();

            // When there is no source project the list stays empty, so the view data gets no
            // configurations from this branch.
            if (sourceEntity != null)
            {
                // Get items from entities. Filters out all items that currently need update via "GetItems" method.
                itemsToUpdate = GetItems(
                    session,
                    sourceEntity.GetRestApiConfigurations(session),
                    "RestApiConfigurations",
                    filter);
            }
            if (sourceEntity != null)
            {
                // Get child count per item
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only at depth 1; at other depths null is passed
                // and the collection query gets no counts.
                if (depth == 1)
                {
                    // The counts are keyed by the project's own entity id, not by the id of its
                    // owner.
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                // Copy items to view datas
                resultViewData.RestApiConfigurations = ViewDataServiceFactory.QueryViewDataCollection<RestApiConfigurationViewData>(
                    session,
                    itemsToUpdate,
                    depth,
                    filter,
                    grandChildCounts);

                // A project without an owner leaves OwnerEntityId unchanged on the view data.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // With no source entity, the view data is being prepared for a new project, so the
                // owner id comes from the parent the project will be created under.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Copy view data to entity.
        /// </summary>
        /// <param name="session">The RIA session.</param>
        /// <param name="targetEntity">The entity instance to copy to.</param>
        /// <param name="sourceViewData">The view data instance to copy from.</param>
        protected override void CopyToEntity(RiaSession session, Project targetEntity, RestApiConfigurationsPaneData sourceViewData)
        {
            // Save parent
            session.SaveOrUpdate(targetEntity);

            // Save/update list
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.GetRestApiConfigurations(session), sourceViewData.RestApiConfigurations);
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
            // An Organization parent only sets ParentOrganization; the project is not added to any
            // owned-element list here.
            if (parentEntity is Organization)
            {
                Organization organization = (Organization)parentEntity;
                result = new Project();
                result.ParentOrganization = organization;
            }
            else if (parentEntity is IElement)
            {
                // For an element parent the project is attached through the parent's owned
                // elements, so the parent holds the link.
                IElement parent = (IElement)parentEntity;
                result = new Project();
                parent.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Wrappers are unwrapped and the call repeats with the wrapped instance, so a
                // wrapped Organization or element is handled like the bare one.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            // Returns null when the parent matches none of the cases above; a null parent throws
            // at GetType before reaching this line.
            return result;
        }

        #endregion
    }
}
