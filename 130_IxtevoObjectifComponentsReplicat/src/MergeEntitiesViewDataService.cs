using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDataServices
{


    /// <summary>
    /// This service can be used to load <see cref="MergeEntitiesViewData"/> viewdatas.
    /// <seealso cref="IEntityViewDataService"/>
    /// </summary>
    public class MergeEntitiesViewDataService :
        EntityViewDataServiceBase<MergeEntitiesViewData, object>
    {
        #region EntityViewDataServiceBase
        /// <summary>
        /// Both load variables are null, so SourceEntity and TargetEntity are never filled and stay
        /// at their defaults.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, MergeEntitiesViewData resultViewData, 
                                               object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Integer value that specifies the depth of child entities that shall be loaded within this viewdata
            int childDepth = Math.Max(0, depth - 1);

            // Same initial value for depth to all nested properties of the same type
            object loadSourceEntity = null;

            // Same initial value for depth to all nested properties of the same type
            object loadTargetEntity = null;
            
            // Query viewdatas for child entities and attach it to corresponding viewdata properties
            if (loadSourceEntity != null)
            {
                // Uses childDepth, one level less than this viewdata, so the nesting stops when
                // depth reaches 0.
                resultViewData.SourceEntity = 
                    ViewDataServiceFactory.QueryViewData<MergeEntityViewData>(session, loadSourceEntity, childDepth, filter);
            }

            // Query viewdatas for child entities and attach it to corresponding viewdata properties
            if (loadTargetEntity != null)
            {
                // Uses childDepth for the same reason as SourceEntity.
                resultViewData.TargetEntity = 
                    ViewDataServiceFactory.QueryViewData<MergeEntityViewData>(session, loadTargetEntity, childDepth, filter);
            }
        }
        #endregion EntityViewDataServiceBase
    }
}
