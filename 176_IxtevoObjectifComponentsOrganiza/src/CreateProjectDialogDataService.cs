/*
 * Fills CreateProjectDialogData for the shared entity view-data pipeline by overriding only
 * CopyFromEntity, which receives an untyped source entity. The nested CreateProjectView is queried
 * only when a view object is present, and then one depth level below the dialog.
 */
using System;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDataServices {
public class CreateProjectDialogDataService : EntityViewDataServiceBase<CreateProjectDialogData,object> {
    protected override void CopyFromEntity(RiaSession session, CreateProjectDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter) {
      // Example: depth 2 gives 1, and depth 0 stays 0 instead of going to -1.
      var shallowerDepth = Math.Max(0, depth-1);
      object someView = null;
      if(someView != null)
        resultViewData.CreateProjectView = ViewDataServiceFactory.QueryViewData<CreateProjectViewData>(session, someView, shallowerDepth, filter);
    }
}}
