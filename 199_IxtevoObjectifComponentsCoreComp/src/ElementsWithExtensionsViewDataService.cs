/*
 * Builds a top-level list view holding a collection of element-with-extensions views. Typed over
 * object, it reads nothing from its source or parent entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ElementsWithExtensionsViewDataService : EntityViewDataServiceBase<ElementsWithExtensionsViewData, object>
    {
        #region CopyFrom/CopyTo

        protected override void CopyFromEntity(RiaSession session, ElementsWithExtensionsViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);
            IEnumerable<IElement> elementsWithExtensions = new List<IElement>();
            // Each element in the collection is mapped by the ElementWithExtensionsViewData
            // service, which in turn nests its available extensions, with depth and filters passed
            // through.
            resultViewData.ElementsWithExtensions = ViewDataServiceFactory.QueryViewDataCollection<ElementWithExtensionsViewData>(
                session, elementsWithExtensions, depth, filter);
        }

        #endregion

        #region Action methods

        #endregion
    }
}
