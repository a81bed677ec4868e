using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDataServices
{


    /// <summary>
    /// This service can be used to load <see cref="ConflictEntityAttributeViewData"/> viewdatas.
    /// <seealso cref="IEntityViewDataService"/>
    /// </summary>
    public class ConflictEntityAttributeViewDataService :
        EntityViewDataServiceBase<ConflictEntityAttributeViewData, object>
    {
        #region EntityViewDataServiceBase
        /// <summary>
        /// Both value sources are null, so SourceValue and TargetValue are never filled.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ConflictEntityAttributeViewData resultViewData, 
                                               object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Integer value that specifies the depth of child entities that shall be loaded within this viewdata
            int childDepth = Math.Max(0, depth - 1);

            // Same initial value for depth to all nested properties of the same type
            object loadSourceValue = null;

            // Same initial value for depth to all nested properties of the same type
            object loadTargetValue = null;
            
            // Query viewdatas for child entities and attach it to corresponding viewdata properties
            if (loadSourceValue != null)
            {
                // Uses childDepth, so each nested value is one level shallower than this viewdata.
                resultViewData.SourceValue = 
                    ViewDataServiceFactory.QueryViewData<ConflictEntityAttributeValueViewData>(session, loadSourceValue, childDepth, filter);
            }

            // Query viewdatas for child entities and attach it to corresponding viewdata properties
            if (loadTargetValue != null)
            {
                // Uses childDepth for the same reason as SourceValue.
                resultViewData.TargetValue = 
                    ViewDataServiceFactory.QueryViewData<ConflictEntityAttributeValueViewData>(session, loadTargetValue, childDepth, filter);
            }
        }
        #endregion EntityViewDataServiceBase
    }
}
