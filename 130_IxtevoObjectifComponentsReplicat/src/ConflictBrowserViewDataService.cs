using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDataServices
{


    /// <summary>
    /// This service can be used to load <see cref="ConflictBrowserViewData"/> viewdatas.
    /// <seealso cref="IEntityViewDataService"/>
    /// </summary>
    public class ConflictBrowserViewDataService :
        EntityViewDataServiceBase<ConflictBrowserViewData, object>
    {
        #region EntityViewDataServiceBase
        /// <summary>
        /// ConflictEntities is always queried from an empty list, so the browser gets no conflicts
        /// from this method.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ConflictBrowserViewData resultViewData, 
                                               object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Integer value that specifies the depth of child entities that shall be loaded within this viewdata
            int childDepth = Math.Max(0, depth - 1);

            // Stays empty, so ConflictEntities always has no entries here.
            IEnumerable<object> conflictEntities = new List<object>();

            // Query viewdatas for child entities and attach it to corresponding viewdata properties
            resultViewData.ConflictEntities = 
                ViewDataServiceFactory.QueryViewDataCollection<ConflictEntityViewData
                >(session, conflictEntities, depth, filter);
        }
        #endregion EntityViewDataServiceBase
    }
}
