/*
 * Turns a ViewCommandType entity into ApplicationExtensionCommandTypeViewData and is registered as
 * both the typed and the untyped IViewDataService. CopyFromEntity fills the same name, command
 * UUID and owner link as for ordinary command types. It also records the component of the
 * command-extension view type. A missing entity only gets an owner from its parent.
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
    /// Service für viewData ApplicationExtensionCommandTypeViewData
    /// </summary>
    [Service(typeof(IViewDataService<ApplicationExtensionCommandTypeViewData>))]
    [Service(typeof(IViewDataService))]
    public class ApplicationExtensionCommandTypeViewDataService : EntityViewDataServiceBase<ApplicationExtensionCommandTypeViewData, ViewCommandType>
    {

        /// <see cref="EntityViewDataServiceBase{TViewData, TEntity}.CopyFromEntity"/>
        protected override void CopyFromEntity(RiaSession session, ApplicationExtensionCommandTypeViewData resultViewData, object parentEntity, ViewCommandType sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null && sourceEntity.CommandExtensionViewType != null)
            {
                // ComponentId is set whenever an extension view type exists, independent of
                // ViewType, so a command with both takes its owner from ViewType but its component
                // from the extension view type.
                resultViewData.ComponentId = EntityService.GetEntityId(session, sourceEntity.CommandExtensionViewType.Component);
            }
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.CommandUuid = sourceEntity.CommandUuid;
                // Handle OwnerPropertyName:
                if (sourceEntity.ViewType != null)
                {
                    // ViewType takes precedence over CommandExtensionViewType as owner.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ViewType);
                }
                else
                    // Handle OwnerPropertyName:
                    if (sourceEntity.CommandExtensionViewType != null)
                    {
                        // Only when ViewType is null; with both null the owner stays unset.
                        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.CommandExtensionViewType);
                    }
            }
            else
            {
                // Handle new instances of nonexistent entities:
                if (parentEntity != null)
                {
                    // No name, UUID or ComponentId is filled here, only the owner from the parent.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

    }
}
