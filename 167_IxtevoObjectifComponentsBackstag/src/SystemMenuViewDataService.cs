/*
 * Fills the system menu view data's SystemSettingsMenu entry from a settings-menu object through
 * ViewDataServiceFactory, one level shallower than the request. The entry is set only when that
 * object is not null; otherwise the property keeps its current value.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
  /// <summary>
  /// The EntityViewDataService service class of the SystemMenuViewData ViewData class 
  /// </summary>
  public class SystemMenuViewDataService : EntityViewDataServiceBase<SystemMenuViewData, object>
  {
    /// <inheritdoc/>
    protected override void CopyFromEntity(RiaSession session, SystemMenuViewData resultViewData, Object parentEntity, object sourceEntity, System.Type entityType, Int32 depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
    {
      // Depth minus one, floored at zero: depth 1 gives 0 and depth 3 gives 2, so the nested menu
      // is queried one level shallower.
      Int32 processingDepth = Math.Max(0, depth - 1);
      
      object SystemSettingsMenuEntity = null; 
      if (SystemSettingsMenuEntity != null)
      {
        resultViewData.SystemSettingsMenu = ViewDataServiceFactory.QueryViewData<SystemSettingsMenuViewData>(session, SystemSettingsMenuEntity, processingDepth, filter);
        
      }
    }
  }
}
