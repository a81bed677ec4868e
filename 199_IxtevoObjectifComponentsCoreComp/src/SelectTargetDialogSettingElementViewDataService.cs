using System.Linq;
using Collections = System.Collections.Generic;
using System;
using System.Runtime.CompilerServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ria = Ixtevo.RiaFramework;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    /// <summary>
    /// This class is responsible for the import and export of SelectTargetDialogSettingElementViewData.
    /// </summary>
    /// <remarks>
    /// The import method is called to fill a detached SelectTargetDialogSettingElementViewData with data from the entity.
    /// The export method is called to transfer data from the detached SelectTargetDialogSettingElementViewData to the entity.
    /// </remarks>
    public class SelectTargetDialogSettingElementViewDataService : EntityViewDataServiceBase<SelectTargetDialogSettingElementViewData, object>
    {
        /// <summary>
        /// Leaves the view data as the base class created it. No entity value is copied, so every
        /// setting element view carries only default or base-set values.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, SelectTargetDialogSettingElementViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, Collections.IEnumerable<Filter> filter)
        {
        }
    }
}
