using System.Linq;
using Collections = System.Collections.Generic;
using System;
using System.Runtime.CompilerServices;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ria = Ixtevo.RiaFramework;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    /// <summary>
    /// This class is responsible for the import and export of SelectTargetSettingViewData.
    /// </summary>
    /// <remarks>
    /// The import method is called to fill a detached SelectTargetSettingViewData with data from the entity.
    /// The export method is called to transfer data from the detached SelectTargetSettingViewData to the entity.
    /// </remarks>
    public class SelectTargetSettingViewDataService : EntityViewDataServiceBase<SelectTargetSettingViewData, object>
    {
        /// <summary>
        /// Leaves the view data as the base class created it. The source and parent entities are
        /// ignored, so the result holds only default or base-set values.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, SelectTargetSettingViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, Collections.IEnumerable<Filter> filter)
        {
        }
    }
}
