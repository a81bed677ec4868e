/*
 * Copies the identifier, name and stereotype name of one referencing entity into a
 * DeleteEntityReferenceViewData, the item type of the References collection built for delete
 * information. The source arrives typed as object and is read only when it is a
 * ReferencingEntityInfo. Any other value, including null, leaves the view data unchanged.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.DataObjects;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
  /// <summary>
  /// Provides access to ViewData classes.
  /// </summary>
  public class DeleteEntityReferenceViewDataService : EntityViewDataServiceBase<DeleteEntityReferenceViewData, object>
  {
    protected override void CopyFromEntity(RiaSession session, DeleteEntityReferenceViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      ReferencingEntityInfo sourceReferencingInfo = sourceEntity as ReferencingEntityInfo;
      if (sourceReferencingInfo != null)
      {
        resultViewData.Identifier = sourceReferencingInfo.Identifier;
        resultViewData.Name = sourceReferencingInfo.Name;
        resultViewData.StereoTypeName = sourceReferencingInfo.StereoTypeName;
      }
    }
  }
}
