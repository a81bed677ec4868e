using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
#region Class: WebhookCommitInfoDataService

/// <summary>
/// Responsible for mapping instances between Entity and ViewData objects.
/// </summary>
public class WebhookCommitInfoDataService :
    EntityViewDataServiceBase<WebhookCommitInfoData, object>
{
   /// <summary>
   /// This always gives an empty list of requirement identifiers, whatever entity is passed in.
   /// </summary>
   protected override void CopyFromEntity(RiaSession session, WebhookCommitInfoData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth,
                                           IEnumerable<Filter> filter)
   {
      // Setup an empty list for deeper levels of roots data objects
      IEnumerable<object> webhookCommitReqIdentifiers = new List<object>();

      resultViewData.WebhookCommitReqIdentifiers = ViewDataServiceFactory.QueryViewDataCollection<WebhookCommitReqIdentifiersData>(session, webhookCommitReqIdentifiers, depth, filter);
   }
}
#endregion
}
