/*
 * Serves FileInfoViewData items without copying any entity data into them.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class FileInfoViewDataService :
        EntityViewDataServiceBase<FileInfoViewData, object>
    {
        /// <summary>
        /// The empty body leaves the view data with whatever values it was created with, whatever
        /// source, parent or depth is passed.
        /// </summary>
        protected override void CopyFromEntity(
            RiaSession session,
            FileInfoViewData resultViewData,
            object parentEntity,
            object sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
        }
    }
}
