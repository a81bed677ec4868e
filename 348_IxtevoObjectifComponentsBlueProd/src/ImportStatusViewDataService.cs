namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportViewDataServices
{
  using System;
  using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportViewDatas;
  using Ixtevo.RiaFramework.RiaServices;
  using System.Collections.Generic;
  using Ixtevo.RiaFramework.RiaFilter;

  // <summary>
  // ViewData service for view datas. This is were you can copy data from the entity/entities to the viewdata object.
  // NOTE! No saving to entity/DB should be made from here.
  // </summary>

  public class ImportStatusViewDataService : EntityViewDataServiceBase<ImportStatusViewData, System.Object>
  {
    /// <summary>
    /// Left empty on purpose: the import status view data is returned exactly as created, and no
    /// field is copied from sourceEntity or parentEntity.
    /// </summary>
    protected override void CopyFromEntity(RiaSession session, ImportStatusViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      // BODY_CUSTOM_METHODS - DO NOT REMOVE THIS COMMENT

    }



  }
}
