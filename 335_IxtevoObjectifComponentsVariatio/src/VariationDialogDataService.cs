/*
 * Maps a Variation entity to and from the fields of its dialog, and creates new Variations under a
 * parent. CopyFromEntity fills the dialog in one of two ways: from an existing Variation, or from
 * the parent alone when no Variation is given. CopyToEntity writes the dialog's values back and
 * persists the entity. CreateEntity builds a new entity and attaches it to its parent. Tab
 * position settings travel with the dialog both ways: they are read per database user and view
 * data type, and written back on save.
 */
namespace Ixtevo.Objectif.Components.VariationComponent.VariationViewDataServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.Objectif.Components.VariationComponent.VariationViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    public class VariationDialogDataService : EntityViewDataServiceBase<VariationDialogData, Variation>
    {
        /// <summary>
        /// With a source entity, the element part is queried from that entity and the owner id
        /// comes from its Owner. Without one, the owner id comes from the parent and the element
        /// part is initialized from the parent instead.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, VariationDialogData resultViewData, object parentEntity, Variation sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int subDepth = Math.Max(0, depth - 1);

            DatabaseUser databaseUser = session.GetDatabaseUser();
            resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, databaseUser, resultViewData.GetType());

            if (sourceEntity != null)
            {
                // Grand child counts are requested only at depth 1, using the id resolved for the
                // source entity.
                if (depth == 1)
                {
                    EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, sourceEntityId);
                }

                resultViewData.Name = sourceEntity.Name;
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity, entityType, depth, filter);
                // A Variation without an Owner leaves OwnerEntityId as it was.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, Variation targetEntity, VariationDialogData sourceViewData)
        {
            // Tab settings are stored under the dialog's view data type before any entity field is
            // changed.
            SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());

            targetEntity.Name = sourceViewData.Name;

            // A null Element leaves the entity's element data untouched, while the name is always
            // copied.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
            }

            // Persisting comes last, so the saved entity carries both the new name and the element
            // changes.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// The attach path is chosen by the parent's runtime type, and the first matching branch
        /// wins: a parent that passes several checks is handled as a VariationPoint. A parent that
        /// matches none of the branches yields null.
        /// </summary>
        protected override Variation CreateEntity(RiaSession session, object parentEntity)
        {
            Variation result = null;

            if (parentEntity is VariationPoint variationPoint)
            {
                result = new Variation();
                result.VariationPoint = variationPoint;
            }
            else if (parentEntity is IElement ownerElement)
            {
                result = new Variation();
                ownerElement.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
    }
}
