using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;
//@imp start@
//@imp end@

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDataServices
{
  /// <summary>
  /// Dialog for importing artefacts from a spreadsheet file product, with optional error-log and
  /// mapping sub-dialogs.
  /// </summary>
  public class ArtefactsFromExcelDialogDataService : EntityViewDataServiceBase<ArtefactsFromExcelDialogData, FileProduct>
  {
    //@@code start parentDataService@@

    //@@code end parentDataService@@

    protected override void CopyFromEntity(
      RiaSession session, ArtefactsFromExcelDialogData resultViewData,
      object parentEntity, FileProduct sourceEntity,
      Type entityType, int depth, IEnumerable<Filter> filter)
    {
      //@@constructor start
      //@@constructor end

      var childDepth = Math.Max(0, depth - 1);
      // Each sub-dialog is queried only when its source object is non-null, so these stay null
      // unless set before the checks below.
      object massImportMessageDialogService = null;
      object importRecordsMappingDialog = null;

      if (sourceEntity != null)
      {
        // Grandchild counts are read only on the top-level request (depth 1), not when this dialog
        // is nested.
        if (depth == 1)
        {
          var ownerDescriptionId = EntityService.GetEntityId(session, sourceEntity);
          var grandChildCounts = GetGrandChildCounts(session, ownerDescriptionId);

          //@@code start CopyViewDataProperties@@ // This comment is used to find missing properties

          //@@code end CopyViewDataProperties@@
        }
        //@@code start CopyFromEntity@@
        if (sourceEntity.Owner != null)
        {
          // A file product without an owner leaves OwnerEntityId unset.
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
        }
        //@@code end CopyFromEntity@@
      }
      else if (parentEntity != null)
      {
        //@@code start CreateEntityFromParent@@
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        //@@code end CreateEntityFromParent@@
      }

      if (massImportMessageDialogService != null)
      {
        // Sub-dialogs use childDepth, which never drops below 0. For example, depth 1 gives 0 and
        // depth 0 stays 0.
        resultViewData.ArtefactsImportErrorDialog = ViewDataServiceFactory.QueryViewData<ImportLogDialogData>(session, massImportMessageDialogService, childDepth, filter);
      }
      //@@code start ImportErrorDialogData@@
        
        //@@code end ImportErrorDialogData@@

      if (importRecordsMappingDialog != null)
      {
        resultViewData.MappingDialog = ViewDataServiceFactory.QueryViewData<ArtefactsExcelMappingDialogData>(session, importRecordsMappingDialog, childDepth, filter);
      }
      //@@code start MappingDialogData@@

      //@@code end MappingDialogData@@
    }

    //@@code start QueryMethods@@

    //@@code end QueryMethods@@

    protected override void CopyToEntity(RiaSession session, FileProduct targetEntity, ArtefactsFromExcelDialogData sourceViewData)
    {
      //@@code start CopyToEntity@@
      session.SaveOrUpdate(targetEntity);
      //@@code end CopyToEntity@@
    }

    /// <summary>
    /// Returns null for unhandled parent types. A null parent throws at GetType, because no earlier
    /// case matches it.
    /// </summary>
    protected override FileProduct CreateEntity(RiaSession session, object parentEntity)
    {
      FileProduct result = null;
      //@@code start CreateEntityHeader@@
      //@@code end CreateEntityHeader@@
      if (parentEntity is DirectoryProduct dp)
      {
        //@@code start CreateEntityFromParentAsDirectoryProduct@@
        result = new FileProduct();
        // DirectoryProduct and Pattern are checked before IElement, so they take these dedicated
        // links rather than owned-element membership.
        result.ParentDirectoryProduct = dp;
        //@@code end CreateEntityFromParentAsDirectoryProduct@@
      }
      else if (parentEntity is Pattern p)
      {
        //@@code start CreateEntityFromParentAsPattern@@
        result = new FileProduct();
        result.ParentAsPattern = p;
        //@@code end CreateEntityFromParentAsPattern@@
      }
      else if (parentEntity is IElement element)
      {
        //@@code start CreateEntityFromParentAsIElement@@
        result = new FileProduct();
        // The file is attached through the element's owned elements instead of a typed parent
        // link.
        element.AddItemToOwnedElements(result);
        //@@code end CreateEntityFromParentAsIElement@@
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        //@@code start CreateEntityFromParentAsDomainEntityWrapper@@
        result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
        //@@code end CreateEntityFromParentAsDomainEntityWrapper@@
      }
      return result;
    }
  }
}
