/*
 * Serves QueryTempFilePathViewData through the entity view-data base with Object as the entity
 * type. Its CopyFromEntity copies nothing, so no property of any source or parent object reaches
 * the view data.
 */
using System;
using System.Collections.Generic;
using NHibernate.Criterion;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using EntityId = Ixtevo.RiaFramework.RiaViewData.EntityId;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDataServices
{
    public class QueryTempFilePathViewDataService : EntityViewDataServiceBase<QueryTempFilePathViewData, Object>
    {
        #region Implementation Methods for EntityViewDataServiceBase
    
        /// <summary>
        /// Leaves resultViewData untouched, whatever entity, parent, depth or filter is passed.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, QueryTempFilePathViewData resultViewData, Object parentEntity, Object sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
        }
                #endregion
    }
}
