using System.Linq;
using Collections = System.Collections.Generic;
using System;
using System.Runtime.CompilerServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ria = Ixtevo.RiaFramework;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    /// <summary>
    /// This class is responsible for the import and export of RankUpdateInfoData.
    /// </summary>
    /// <remarks>
    /// The import method is called to fill a detached RankUpdateInfoData with data from the entity.
    /// The export method is called to transfer data from the detached RankUpdateInfoData to the entity.
    /// </remarks>
    public class RankUpdateInfoDataService : EntityViewDataServiceBase<RankUpdateInfoData, object>
    {
        /// <summary>
        /// No values are copied from the source entity. The rank info view data keeps only default
        /// or base-set values, and the parent and filter parameters are unused.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, RankUpdateInfoData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, Collections.IEnumerable<Filter> filter)
        {
        }
    }
}
