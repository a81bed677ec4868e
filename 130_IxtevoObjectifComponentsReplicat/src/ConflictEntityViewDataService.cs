using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDataServices
{


    /// <summary>
    /// This service can be used to load <see cref="ConflictEntityViewData"/> viewdatas.
    /// <seealso cref="IEntityViewDataService"/>
    /// </summary>
    public class ConflictEntityViewDataService :
        EntityViewDataServiceBase<ConflictEntityViewData, object>
    {
        #region EntityViewDataServiceBase
        /// <summary>
        /// All four collections are built from empty lists, so each comes back empty whatever the
        /// source entity is.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ConflictEntityViewData resultViewData, 
                                               object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Integer value that specifies the depth of child entities that shall be loaded within this viewdata
            int childDepth = Math.Max(0, depth - 1);

            // Stays empty, like the three lists after it.
            IEnumerable<object> subConflictEntities = new List<object>();

            IEnumerable<object> internalDeleteConflicts = new List<object>();

            IEnumerable<object> dependingDeleteConflicts = new List<object>();

            IEnumerable<object> referencedEntities = new List<object>();

            // Query viewdatas for child entities and attach it to corresponding viewdata properties
            resultViewData.SubConflictEntities = 
                ViewDataServiceFactory.QueryViewDataCollection<ConflictEntityViewData
                >(session, subConflictEntities, depth, filter);

            // Query viewdatas for child entities and attach it to corresponding viewdata properties
            resultViewData.InternalDeleteConflicts = 
                ViewDataServiceFactory.QueryViewDataCollection<DeleteConflictEntityViewData
                >(session, internalDeleteConflicts, depth, filter);

            // Query viewdatas for child entities and attach it to corresponding viewdata properties
            resultViewData.DependingDeleteConflicts = 
                ViewDataServiceFactory.QueryViewDataCollection<DeleteConflictEntityViewData
                >(session, dependingDeleteConflicts, depth, filter);

            // Query viewdatas for child entities and attach it to corresponding viewdata properties
            resultViewData.ReferencedEntities = 
                ViewDataServiceFactory.QueryViewDataCollection<ReferencedEntityViewData
                >(session, referencedEntities, depth, filter);
        }
        #endregion EntityViewDataServiceBase
    }
}
