/*
 * Serves notice file views for any object type. Copying from an entity adds nothing to the view
 * data, so a file view carries only what it has on creation.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDataServices
{
    public class NoticeFileViewDataService : EntityViewDataServiceBase<NoticeFileViewData, Object>
    {
        /// <summary>
        /// The entity type is Object, so any source object the factory passes is accepted, and the
        /// empty body sets no field.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session,
                                               NoticeFileViewData resultViewData,
                                               object parentEntity,
                                               Object sourceEntity,
                                               Type entityType,
                                               Int32 depth,
                                               IEnumerable<Filter> filter)
        {
        }

    }
}
