/*
 * Supplies the current name of an element to a RenameElementViewData. The source arrives typed as
 * object and is read only when it is an IElement, so a null or non-element source leaves
 * ElementName unset without raising an error.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class RenameElementViewDataService : EntityViewDataServiceBase<RenameElementViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, RenameElementViewData resultViewData,
                                               object parentEntity, object sourceEntity,
                                               Type entityType, int depth,                     
                                               IEnumerable<Filter> filter)

        {
            if (sourceEntity != null)
            {
                // The as-cast returns null instead of throwing for other types, which the check
                // below relies on.
                IElement element = sourceEntity as IElement;
                if (element != null)
                {
                    resultViewData.ElementName = element.Name;
                }
            }
        }
    }
}
