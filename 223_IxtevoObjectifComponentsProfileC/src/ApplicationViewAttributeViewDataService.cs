/*
 * Turns a ViewAttribute entity into ApplicationViewAttributeViewData and is registered as both the
 * typed and the untyped IViewDataService. CopyFromEntity copies name, type and attribute UUID and
 * takes the owner from the attribute's view type, or from the parent entity when no entity exists
 * yet.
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
    /// Service für viewData ApplicationViewAttributeViewData
    /// </summary>
    [Service(typeof(IViewDataService<ApplicationViewAttributeViewData>))]
    [Service(typeof(IViewDataService))]
    public class ApplicationViewAttributeViewDataService : EntityViewDataServiceBase<ApplicationViewAttributeViewData, ViewAttribute>
    {

        /// <see cref="EntityViewDataServiceBase{TViewData, TEntity}.CopyFromEntity"/>
        protected override void CopyFromEntity(RiaSession session, ApplicationViewAttributeViewData resultViewData, object parentEntity, ViewAttribute sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Type = sourceEntity.Type;
                resultViewData.AttributeUuid = sourceEntity.AttributeUuid;
                // Handle OwnerPropertyName:
                if (sourceEntity.ViewType != null)
                {
                    // Unlike command types there is no second owner candidate: an attribute
                    // without ViewType keeps OwnerEntityId unset.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ViewType);
                }
            }
            else
            {
                // Handle new instances of nonexistent entities:
                if (parentEntity != null)
                {
                    // For a null source entity only the owner link is filled; name, type and UUID
                    // stay at their defaults.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

    }
}
