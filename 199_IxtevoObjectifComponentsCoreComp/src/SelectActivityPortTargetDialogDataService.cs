/*
 * Builds the activity port target dialog without reading any entity. The source and parent are
 * ignored, IsOutput is set to true, and the setting element views are requested from an empty
 * source list.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
#region Class: SelectActivityPortTargetDialogDataService

/// <summary>
/// Responsible for mapping instances between Entity and ViewData objects.
/// </summary>
public class SelectActivityPortTargetDialogDataService :
   EntityViewDataServiceBase<SelectActivityPortTargetDialogData, object>
{
   protected override void CopyFromEntity(RiaSession session, SelectActivityPortTargetDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth,
                                           IEnumerable<Filter> filter)
   {
      // Setup an empty list for deeper levels of settings elements
      IEnumerable<object> children = new List<object>();

      resultViewData.IsOutput = true;
      // With no source items, the collection holds whatever QueryViewDataCollection produces for
      // empty input at this depth and filter.
      resultViewData.SettingElementViews = ViewDataServiceFactory.QueryViewDataCollection<SelectTargetDialogSettingElementViewData>(session, children, depth, filter);
   }
}
#endregion
}
