using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDataServices
{


    /// <summary>
    /// This service can be used to load <see cref="MergeViewData"/> viewdatas.
    /// <seealso cref="IEntityViewDataService"/>
    /// </summary>
    public class MergeViewDataService :
        EntityViewDataServiceBase<MergeViewData, object>
    {
        #region EntityViewDataServiceBase
        /// <summary>
        /// SubEntities are not read from the source entity here; MergeEntities is always built from
        /// an empty list.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, MergeViewData resultViewData, 
                                               object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Integer value that specifies the depth of child entities that shall be loaded within this viewdata
            int childDepth = Math.Max(0, depth - 1);

            IEnumerable<object> mergeEntities = new List<object>();

            // Query viewdatas for child entities and attach it to corresponding viewdata properties
            resultViewData.MergeEntities = 
                ViewDataServiceFactory.QueryViewDataCollection<MergeEntitiesViewData
                >(session, mergeEntities, depth, filter);
        }
        #endregion EntityViewDataServiceBase
    }
}
