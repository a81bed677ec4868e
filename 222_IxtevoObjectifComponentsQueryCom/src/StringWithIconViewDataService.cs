using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
    /// <summary>
    /// Provides a ViewDataService for StringWithIconViewData. 
    /// </summary>
    public class StringWithIconViewDataService : EntityViewDataServiceBase<StringWithIconViewData, object>
    {
        /// <summary> 
        /// Copies the specified entity to the specified Viewdata. 
        /// </summary> 
        /// <param name="session">The RiaSession.</param> 
        /// <param name="resultViewData">The target StringWithIconViewData.</param> 
        /// <param name="parentEntity"></param> 
        /// <param name="sourceEntity">The source Entity.</param> 
        /// <param name="entityType"></param> 
        /// <param name="depth"></param> 
        /// <param name="filter"></param> 
        protected override void CopyFromEntity(RiaSession session, StringWithIconViewData resultViewData, object parentEntity, System.Object sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }
    }
}
