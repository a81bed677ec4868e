/*
 * Copies a stereo type property from another view data of the same type into a new one. The dialog
 * data service uses it to fill the property list that offers tile property names.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ElementKanbanBoardDialogStereoTypePropertyViewDataService : EntityViewDataServiceBase<ElementKanbanBoardDialogStereoTypePropertyViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, ElementKanbanBoardDialogStereoTypePropertyViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Any other source type leaves the result at its defaults.
            var sourceEntityAsElementPropertyViewData = sourceEntity as ElementKanbanBoardDialogStereoTypePropertyViewData;
            if (sourceEntityAsElementPropertyViewData != null)
            {
                resultViewData.Name = sourceEntityAsElementPropertyViewData.Name;
                resultViewData.IsLargeText = sourceEntityAsElementPropertyViewData.IsLargeText;
                resultViewData.IsUserProperty = sourceEntityAsElementPropertyViewData.IsUserProperty;
                resultViewData.Depth = sourceEntityAsElementPropertyViewData.Depth;
                resultViewData.LocalizedName = sourceEntityAsElementPropertyViewData.LocalizedName;
                resultViewData.LocalizationKey = sourceEntityAsElementPropertyViewData.LocalizationKey;
            }
        }
    }
}
