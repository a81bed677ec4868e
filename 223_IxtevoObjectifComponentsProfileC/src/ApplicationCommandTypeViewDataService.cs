/*
 * Turns a ViewCommandType entity into ApplicationCommandTypeViewData and is registered as both the
 * typed and the untyped IViewDataService. Only the read direction is overridden: CopyFromEntity
 * copies the name and command UUID and links the owner, preferring the entity's view type and
 * falling back to its command-extension view type. For a missing entity the owner comes from the
 * parent entity.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDataServices
{
    /// <summary>
    /// Service für viewData ApplicationCommandTypeViewData
    /// </summary>
    [Service(typeof(IViewDataService<ApplicationCommandTypeViewData>))]
    [Service(typeof(IViewDataService))]
    public class ApplicationCommandTypeViewDataService : EntityViewDataServiceBase<ApplicationCommandTypeViewData, ViewCommandType>
    {

        /// <see cref="EntityViewDataServiceBase{TViewData, TEntity}.CopyFromEntity"/>
        protected override void CopyFromEntity(RiaSession session, ApplicationCommandTypeViewData resultViewData, object parentEntity, ViewCommandType sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.CommandUuid = sourceEntity.CommandUuid;
                // Handle OwnerPropertyName:
                if (sourceEntity.ViewType != null)
                {
                    // ViewType wins: when both ViewType and CommandExtensionViewType are set, the
                    // extension view type is not used as owner.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ViewType);
                }
                else
                    // Handle OwnerPropertyName:
                    if (sourceEntity.CommandExtensionViewType != null)
                    {
                        // Reached only when ViewType is null; if both are null, OwnerEntityId is
                        // left as it was.
                        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.CommandExtensionViewType);
                    }
            }
            else
            {
                // Handle new instances of nonexistent entities:
                if (parentEntity != null)
                {
                    // Without a source entity no name or UUID is set; only the owner link is
                    // filled from the parent.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

    }
}
