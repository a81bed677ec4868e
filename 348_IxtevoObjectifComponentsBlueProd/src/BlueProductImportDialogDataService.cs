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

  public class BlueProductImportDialogDataService : EntityViewDataServiceBase<BlueProductImportDialogData, System.Object>
  {
    /// <summary>
    /// Fills the dialog's project list and copies nothing from sourceEntity, so the dialog view
    /// data does not depend on which entity it is built from.
    /// </summary>
    protected override void CopyFromEntity(RiaSession session, BlueProductImportDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      // BODY_CUSTOM_METHODS - DO NOT REMOVE THIS COMMENT
      IEnumerable<object> sourceEntityNonNull = new List<object>();

      // An empty list is passed as the source, so the projects come only from the framework's
      // view-data query, narrowed by filter and depth.
      resultViewData.BlueProjects = ViewDataServiceFactory.QueryViewDataCollection<BlueProjectViewData>(session, sourceEntityNonNull, depth, filter);


    }

  }
}
