/*
 * Reads an Extension into a view row listing its name, its context stereotype's id and name, and
 * its owner id. There is no write-back or creation here; the service only copies from the entity.
 * When no extension is given, the parent entity's id stands in as the owner.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ElementAvailableExtensionViewDataService : EntityViewDataServiceBase<ElementAvailableExtensionViewData, Extension>
    {
        #region CopyFrom/CopyTo

        protected override void CopyFromEntity(RiaSession session, ElementAvailableExtensionViewData resultViewData, object parentEntity, Extension sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                // Both stereotype fields stay unset when the extension has no context stereotype,
                // so the view shows no context rather than failing.
                if (sourceEntity.ContextStereoType != null)
                {
                    resultViewData.ContextStereoTypeId = EntityService.GetEntityId(session, sourceEntity.ContextStereoType);
                    resultViewData.ContextStereoTypeName = sourceEntity.ContextStereoType.Name;
                }
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        #endregion

        #region Action methods

        #endregion
    }
}
