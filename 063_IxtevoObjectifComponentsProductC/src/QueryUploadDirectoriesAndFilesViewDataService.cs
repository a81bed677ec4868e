/*
 * Serves QueryUploadDirectoriesAndFilesViewData through the entity view-data base with Object as
 * the entity type. Its CopyFromEntity reads neither sourceEntity nor parentEntity, and none of the
 * given objects is mapped field by field into the view data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate.Criterion;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using EntityId = Ixtevo.RiaFramework.RiaViewData.EntityId;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDataServices
{
    /// <summary>
    /// With Object as the entity type, any source object is accepted; the override below inspects
    /// none of them.
    /// </summary>
    public class QueryUploadDirectoriesAndFilesViewDataService : EntityViewDataServiceBase<QueryUploadDirectoriesAndFilesViewData, Object>
    {
        #region Implementation Methods for EntityViewDataServiceBase
    
        protected override void CopyFromEntity(RiaSession session, QueryUploadDirectoriesAndFilesViewData resultViewData, Object parentEntity, Object sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
            // View Depth
            int nextLevel = Math.Max(0, depth - 1);
    
            FileProduct fileProduct = null;
            if (fileProduct != null)
            {
    
                // One-to-one
                resultViewData.ImportFileProductsDialogView = ViewDataServiceFactory.QueryViewData<ImportFileProductsDialogViewData>(session, fileProduct, nextLevel, filter);
            }
        }
                #endregion
    }
}
