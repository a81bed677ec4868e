/*
 * Supplies the view-data service for an uploaded file. Its copy step does nothing, so
 * resultViewData comes back exactly as it was handed in, whatever entity, depth or filter is
 * given.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDataServices
{
  public class UploadFileProductFileDataService : EntityViewDataServiceBase<UploadFileProductFileData, object>
  {
    protected override void CopyFromEntity(
      RiaSession session, UploadFileProductFileData resultViewData,
      object parentEntity, object sourceEntity,
      Type entityType, int depth, IEnumerable<Filter> filter)
    {
    }
  }
}
