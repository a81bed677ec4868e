/*
 * Fills the organization-or-project view data with its top-level directories. A DirectoryProduct
 * collection goes through the view-data service factory, which maps each entry to
 * UploadFileProductDirectoryData and stores the result in Directories.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
//@imp start@
//@imp end@

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDataServices
{
  public class UploadFileProductOrganizationOrProjectViewDataService : EntityViewDataServiceBase<UploadFileProductOrganizationOrProjectViewData, object>
  {
    //@@code start parentDataService@@

    //@@code end parentDataService@@

    protected override void CopyFromEntity(
      RiaSession session, UploadFileProductOrganizationOrProjectViewData resultViewData,
      object parentEntity, object sourceEntity,
      Type entityType, int depth, IEnumerable<Filter> filter)
    {
      //@@constructor start
      //@@constructor end

      var childDepth = Math.Max(0, depth - 1);
      IEnumerable<DirectoryProduct> rootFileProductDirectories = new List<DirectoryProduct>();

      // The directories are queried at the caller's depth rather than childDepth, and the filter
      // is passed on unchanged.
      resultViewData.Directories = ViewDataServiceFactory.QueryViewDataCollection<UploadFileProductDirectoryData>(session, rootFileProductDirectories, depth, filter);
    }

    //@@code start QueryMethods@@

    //@@code end QueryMethods@@
  }
}
