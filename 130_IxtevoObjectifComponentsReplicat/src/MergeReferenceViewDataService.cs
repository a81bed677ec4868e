using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDataServices
{


    /// <summary>
    /// This service can be used to load <see cref="MergeReferenceViewData"/> viewdatas.
    /// <seealso cref="IEntityViewDataService"/>
    /// </summary>
    public class MergeReferenceViewDataService :
        EntityViewDataServiceBase<MergeReferenceViewData, object>
    {
        #region EntityViewDataServiceBase
        /// <summary>
        /// The referenced entity is never assigned, so ReferencedEntity is never filled.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, MergeReferenceViewData resultViewData, 
                                               object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Integer value that specifies the depth of child entities that shall be loaded within this viewdata
            int childDepth = Math.Max(0, depth - 1);

            // Same initial value for depth to all nested properties of the same type
            object loadReferencedEntity = null;
            
            // Query viewdatas for child entities and attach it to corresponding viewdata properties
            if (loadReferencedEntity != null)
            {
                // childDepth keeps the same-type nesting from recursing past the requested depth.
                resultViewData.ReferencedEntity = 
                    ViewDataServiceFactory.QueryViewData<MergeEntityViewData>(session, loadReferencedEntity, childDepth, filter);
            }
        }
        #endregion EntityViewDataServiceBase
    }
}
