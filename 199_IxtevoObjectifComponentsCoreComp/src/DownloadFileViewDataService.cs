/*
 * Supplies the view-data service for DownloadFileViewData; its copy step reads nothing from the
 * source, so the view data keeps whatever values it already held.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
  /// <summary>
  /// Provides functionality for DownloadFileViewData.
  /// </summary>
  public class DownloadFileViewDataService : EntityViewDataServiceBase<DownloadFileViewData, object>
  {
    protected override void CopyFromEntity(RiaSession session, DownloadFileViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
    }
  }
}
