/*
 * Maps a property-mapping view data with no fields filled from an untyped entity, since its copy
 * step does nothing.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class ActiveDirectoryImportPropertyMappingViewDataService : EntityViewDataServiceBase<ActiveDirectoryImportPropertyMappingViewData, object>
    {
        /// <summary>
        /// Leaves the view data in whatever state the base class created it; no value from the
        /// source entity, parent or filter is read.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ActiveDirectoryImportPropertyMappingViewData resultViewData, object parentEntity, object sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter) { }
    }
}
