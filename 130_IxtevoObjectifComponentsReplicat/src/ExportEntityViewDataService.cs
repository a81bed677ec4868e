using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDataServices
{
    

    /// <summary>
    /// This service can be used to load <see cref="ExportEntityViewData"/> viewdatas.
    /// <seealso cref="IEntityViewDataService"/>
    /// </summary>
    public class ExportEntityViewDataService :
        EntityViewDataServiceBase<ExportEntityViewData, object>
    {
        #region EntityViewDataServiceBase
        /// <summary>
        /// Builds an export entry; SubEntitiesToExport is always queried from an empty list, so it
        /// holds no children.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ExportEntityViewData resultViewData, 
            object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Integer value that specifies the depth of child entities that shall be loaded within this viewdata
            int childDepth = Math.Max(0, depth - 1);

            IEnumerable<object> subEntitiesToExport = new List<object>();

            // Query viewdatas for child entities and attach it to corresponding viewdata properties
            resultViewData.SubEntitiesToExport = 
                ViewDataServiceFactory.QueryViewDataCollection<ExportEntityViewData
                >(session, subEntitiesToExport, depth, filter);
        }
        #endregion EntityViewDataServiceBase
    }
}
