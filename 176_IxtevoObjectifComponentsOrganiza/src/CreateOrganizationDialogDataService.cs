/*
 * Fills CreateOrganizationDialogData for the shared entity view-data pipeline by overriding only
 * CopyFromEntity, which receives an untyped source entity. The nested CreateOrganizationView is
 * queried only when a view object is present, and then one depth level below the dialog.
 */
using System;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDataServices {
public class CreateOrganizationDialogDataService : EntityViewDataServiceBase<CreateOrganizationDialogData,object> {
    protected override void CopyFromEntity(RiaSession session, CreateOrganizationDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter) {
      // Example: depth 3 gives 2, and depth 0 stays 0 instead of going to -1.
      var shallowerDepth = Math.Max(0, depth-1);
      object someView = null;
      if(someView != null)
        resultViewData.CreateOrganizationView = ViewDataServiceFactory.QueryViewData<CreateOrganizationViewData>(session, someView, shallowerDepth, filter);
    }
}}
