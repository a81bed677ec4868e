using System.Linq;
using Collections = System.Collections.Generic;
using System;
using System.Runtime.CompilerServices;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ria = Ixtevo.RiaFramework;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    /// <summary>
    /// This class is responsible for the import and export of SelectTargetDialogData.
    /// </summary>
    /// <remarks>
    /// The import method is called to fill a detached SelectTargetDialogData with data from the entity.
    /// The export method is called to transfer data from the detached SelectTargetDialogData to the entity.
    /// </remarks>
    public class SelectTargetDialogDataService : EntityViewDataServiceBase<SelectTargetDialogData, object>
    {
        /// <summary>
        /// Fills the dialog data without reading the source entity. The setting element list is
        /// always built from an empty source, so its content depends only on what the factory
        /// returns for no items.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, SelectTargetDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, Collections.IEnumerable<Filter> filter)
        {
            // childDepth is computed but never read here. Math.Max keeps it at zero or above, so
            // depth 0 gives 0, not -1.
            var childDepth = Math.Max(0, depth - 1);
            Collections.IEnumerable<object> settingElementsSource = new Collections.List<object>();
            // The full depth and filter are passed on unchanged, not childDepth, so the element
            // views are queried at the same depth as this dialog.
            resultViewData.SettingElementViews = ViewDataServiceFactory.QueryViewDataCollection<SelectTargetDialogSettingElementViewData>(session, settingElementsSource, depth, filter);
        }
    }
}
