using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDataServices
{


    /// <summary>
    /// This service can be used to load <see cref="MergeEntityViewData"/> viewdatas.
    /// <seealso cref="IEntityViewDataService"/>
    /// </summary>
    public class MergeEntityViewDataService :
        EntityViewDataServiceBase<MergeEntityViewData, object>
    {
        #region EntityViewDataServiceBase
        /// <summary>
        /// MergeReferences and MergeAttributes are always queried from empty lists, so both
        /// collections come back empty.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, MergeEntityViewData resultViewData, 
                                               object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Integer value that specifies the depth of child entities that shall be loaded within this viewdata
            int childDepth = Math.Max(0, depth - 1);

            // Stays empty, so MergeReferences always has no entries here.
            IEnumerable<object> mergeReferences = new List<object>();

            // Stays empty, so MergeAttributes always has no entries here.
            IEnumerable<object> mergeAttributes = new List<object>();

            // Query viewdatas for child entities and attach it to corresponding viewdata properties
            resultViewData.MergeReferences = 
                ViewDataServiceFactory.QueryViewDataCollection<MergeReferenceViewData
                >(session, mergeReferences, depth, filter);

            // Query viewdatas for child entities and attach it to corresponding viewdata properties
            resultViewData.MergeAttributes = 
                ViewDataServiceFactory.QueryViewDataCollection<MergeAttributeViewData
                >(session, mergeAttributes, depth, filter);
        }
        #endregion EntityViewDataServiceBase
    }
}
