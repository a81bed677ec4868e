using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDataServices
{


    /// <summary>
    /// This service can be used to load <see cref="ConflictEntityDetailViewData"/> viewdatas.
    /// <seealso cref="IEntityViewDataService"/>
    /// </summary>
    public class ConflictEntityDetailViewDataService :
        EntityViewDataServiceBase<ConflictEntityDetailViewData, object>
    {
        #region EntityViewDataServiceBase
        /// <summary>
        /// Attributes, References and SubConflicts are queried from empty lists and so always come
        /// back empty.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ConflictEntityDetailViewData resultViewData, 
                                               object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Integer value that specifies the depth of child entities that shall be loaded within this viewdata
            int childDepth = Math.Max(0, depth - 1);

            // Both attributes and references are shown with the attribute viewdata type.
            IEnumerable<object> attributes = new List<object>();

            IEnumerable<object> references = new List<object>();

            IEnumerable<object> subConflicts = new List<object>();

            // Query viewdatas for child entities and attach it to corresponding viewdata properties
            resultViewData.Attributes = 
                ViewDataServiceFactory.QueryViewDataCollection<ConflictEntityAttributeViewData
                >(session, attributes, depth, filter);

            // Query viewdatas for child entities and attach it to corresponding viewdata properties
            resultViewData.References = 
                ViewDataServiceFactory.QueryViewDataCollection<ConflictEntityAttributeViewData
                >(session, references, depth, filter);

            // Query viewdatas for child entities and attach it to corresponding viewdata properties
            resultViewData.SubConflicts = 
                ViewDataServiceFactory.QueryViewDataCollection<ConflictEntityDetailViewData
                >(session, subConflicts, depth, filter);
        }
        #endregion EntityViewDataServiceBase
    }
}
