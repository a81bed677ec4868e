/*
 * Serves ReplicationPointViewData through EntityViewDataServiceBase, with plain object as the
 * entity type, and overrides only CopyFromEntity.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDataServices
{


    /// <summary>
    /// This service can be used to load <see cref="ReplicationPointViewData"/> viewdatas.
    /// <seealso cref="IEntityViewDataService"/>
    /// </summary>
    public class ReplicationPointViewDataService :
        EntityViewDataServiceBase<ReplicationPointViewData, object>
    {
        #region EntityViewDataServiceBase
        /// <summary>
        /// Empty override: resultViewData is returned to the caller untouched. All inputs are
        /// ignored, including depth and filter, so no child view data is queried.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ReplicationPointViewData resultViewData, 
                                               object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }
        #endregion EntityViewDataServiceBase
    }
}
