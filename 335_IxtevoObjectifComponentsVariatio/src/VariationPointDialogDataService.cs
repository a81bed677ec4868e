/*
 * Maps a VariationPoint entity to and from the fields of its dialog, and creates new
 * VariationPoints under a parent. CopyFromEntity reads either an existing VariationPoint or, when
 * none is given, only the parent. CopyToEntity writes the name, element data and tab settings
 * back, then persists. CreateEntity attaches the new entity to a package, to an owning element, or
 * to whatever a wrapper holds. Tab position settings are read per database user and view data
 * type, and saved under that same type.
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

    public class VariationPointDialogDataService : EntityViewDataServiceBase<VariationPointDialogData, VariationPoint>
    {
        /// <summary>
        /// An existing VariationPoint supplies the name, the queried element part and the owner id.
        /// With none, the parent supplies the owner id and the element part is initialized from it.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, VariationPointDialogData resultViewData, object parentEntity, VariationPoint sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int subDepth = Math.Max(0, depth - 1);

            DatabaseUser databaseUser = session.GetDatabaseUser();
            resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, databaseUser, resultViewData.GetType());

            if (sourceEntity != null)
            {
                // Grand child counts are requested only at depth 1, for the id of the source
                // entity.
                if (depth == 1)
                {
                    EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, sourceEntityId);
                }

                resultViewData.Name = sourceEntity.Name;
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity, entityType, depth, filter);
                // A VariationPoint without an Owner leaves OwnerEntityId unset.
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

        protected override void CopyToEntity(RiaSession session, VariationPoint targetEntity, VariationPointDialogData sourceViewData)
        {
            // Tab settings are saved first, keyed by the dialog's view data type rather than by
            // the entity.
            SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());

            targetEntity.Name = sourceViewData.Name;

            // When Element is null, only the name reaches the entity; the element data stays as it
            // was.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
            }

            // Saving after every assignment makes the stored row include all changes made above.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// The package branch is tested first, so a parent that is both an IPackage and an IElement
        /// is set as the Package rather than added to owned elements. A parent that matches no
        /// branch gives null.
        /// </summary>
        protected override VariationPoint CreateEntity(RiaSession session, object parentEntity)
        {
            VariationPoint result = null;

            if (parentEntity is IPackage packageOwnerElement)
            {
                result = new VariationPoint();
                result.Package = packageOwnerElement;
            }
            else if (parentEntity is IElement ownerElement)
            {
                result = new VariationPoint();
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
