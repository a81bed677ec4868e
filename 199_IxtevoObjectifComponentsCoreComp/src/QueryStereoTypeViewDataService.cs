using System.Linq;
using Collections = System.Collections.Generic;
using System;
using System.Runtime.CompilerServices;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ria = Ixtevo.RiaFramework;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    /// <summary>
    /// This class is responsible for the import and export of QueryStereoTypeViewData.
    /// </summary>
    /// <remarks>
    /// The import method is called to fill a detached QueryStereoTypeViewData with data from the entity.
    /// The export method is called to transfer data from the detached QueryStereoTypeViewData to the entity.
    /// </remarks>
    public class QueryStereoTypeViewDataService : EntityViewDataServiceBase<QueryStereoTypeViewData, object>
    {
        /// <summary>
        /// No values are copied from the source entity. The stereotype query view data keeps only
        /// default or base-set values, and the parent, depth and filter are unused.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, QueryStereoTypeViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, Collections.IEnumerable<Filter> filter)
        {
        }
    }
}
