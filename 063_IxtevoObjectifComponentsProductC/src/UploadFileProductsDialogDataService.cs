/*
 * Fills the upload dialog by running a command through ModelServiceFactory and copying its answer.
 * The command returns a whole UploadFileProductsDialogData, from which the files, the
 * organizations or projects, and the selected directory id are taken.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDataServices
{
  public class UploadFileProductsDialogDataService : EntityViewDataServiceBase<UploadFileProductsDialogData, object>
  {
    protected override void CopyFromEntity(
      RiaSession session, UploadFileProductsDialogData resultViewData,
      object parentEntity, object sourceEntity,
      Type entityType, int depth, IEnumerable<Filter> filter)
    {
      var childDepth = Math.Max(0, depth-1);
      IEnumerable<object> directories = new List<object>();
      IEnumerable<object> ignoreFiles = new List<object>();
      
      // The service and its method are named by strings, so renaming either is not caught at
      // compile time. The answer is cast directly, so a non-null answer of another type throws
      // InvalidCastException.
      var commandResult = (UploadFileProductsDialogData)ModelServiceFactory.ExecuteCommand(session, "Ixtevo.Objectif.Components.ProductComponent.ProductServices.UploadProductService", "InitUploadProductsDialog", null, new List<ViewData>() , filter);
      // A null answer leaves the three properties untouched.
      if (commandResult != null)
      {
        resultViewData.Files = commandResult.Files;
        resultViewData.OrganizationsOrProjects = commandResult.OrganizationsOrProjects;
        resultViewData.SelectedDirectoryId = commandResult.SelectedDirectoryId;
      }
    }
  }
}
