/*
 * Maps an object-typed source into WebhookCommitReqIdentifiersData through the shared base class
 * without copying anything.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
#region Class: WebhookCommitReqIdentifiersDataService

/// <summary>
/// Responsible for mapping instances between Entity and ViewData objects.
/// </summary>
public class WebhookCommitReqIdentifiersDataService :
    EntityViewDataServiceBase<WebhookCommitReqIdentifiersData, object>
{
   /// <summary>
   /// Empty body, so the view data keeps its existing values, and session, parent, depth and filter
   /// go unused.
   /// </summary>
   protected override void CopyFromEntity(RiaSession session, WebhookCommitReqIdentifiersData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth,
                                           IEnumerable<Filter> filter)
   {}
}
#endregion
}
