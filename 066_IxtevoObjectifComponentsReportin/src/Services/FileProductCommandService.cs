/*
 * Helper checks for file-product commands. It tests a name for a PowerPoint or Excel extension,
 * resolves a file name from a view model or a hierarchical query row, and checks whether an
 * entity's stereotype falls under a named stereotype. The stereotype check compares hierarchical
 * stereotype ids read from the workspace menu cache. The EntityId overload of TryGetExcelFileName
 * also posts an error message when the name is not an Excel file.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services{
  public static class FileProductCommandService{
    private const string OnlyExcelFileSupportedExceptionMessage = "Documentation_Exceptions_OnlySupportedForGeneratedExcelFiles";
    public const string GeneratedExcelFileStereoTypeName = "GeneratedExcelFile";
    
    public static bool ContextIsPowerPointFile(ViewModel contextViewModel){
      return ContextIsPowerPointFile(contextViewModel.TryGetName());
    }
    public static bool ContextIsPowerPointFile(string fileName){
      if(string.IsNullOrWhiteSpace(fileName)){
        return false;
      }
      // Only ".pptx" and ".pptm" match, in any case: "Deck.PPTX" is true, while "Deck.ppt" is
      // false.
      return fileName.ToLowerInvariant().EndsWith(".pptx") || fileName.ToLowerInvariant().EndsWith(".pptm");
    }

    public static bool ContextIsExcelFile(ViewModel contextViewModel){
      return ContextIsExcelFile(contextViewModel.TryGetName());
    }
    public static bool ContextIsExcelFile(string fileName){
      if(string.IsNullOrWhiteSpace(fileName)){
        return false;
      }
      // ".xls", ".xlsx" and ".xlsm" match, ignoring case.
      return fileName.EndsWith(".xlsx", StringComparison.InvariantCultureIgnoreCase) || fileName.EndsWith(".xls", StringComparison.InvariantCultureIgnoreCase) || fileName.EndsWith(".xlsm", StringComparison.InvariantCultureIgnoreCase);
    }
    
    public static bool TryGetExcelFileName(
      this ViewModel contextViewModel, 
      EntityId devianceEntityId,
      out string fileName){
      // When the name is found but is not an Excel file, this returns false but fileName still
      // holds that name.
      if(!contextViewModel.TryGetFileName(devianceEntityId, out fileName)){
        return false;
      }

      return ContextIsExcelFile(fileName);
    }

    public static bool TryGetFileName(
      this ViewModel contextViewModel,
      EntityId devianceEntityId,
      out string fileName){
      // Query rows read the "Name" cell for the given entity id. Any other view model uses its own
      // name and ignores devianceEntityId.
      var hierarchicalQueryRowViewModel = contextViewModel as IHierarchicalQueryRowViewModel;
      if(hierarchicalQueryRowViewModel != null){
        return hierarchicalQueryRowViewModel.TryGetFileName(devianceEntityId, out fileName);
      }

      fileName = contextViewModel.TryGetName();
      return !string.IsNullOrEmpty(fileName);
    }

    public static bool TryGetFileName(
      this IHierarchicalQueryRowViewModel hierarchicalQueryRowViewModel,
      EntityId devianceEntityId,
      out string fileName){
      if(!hierarchicalQueryRowViewModel.TryGetNameCellValueForEntityId("Name", devianceEntityId, out fileName)){
        return false;
      }

      return !string.IsNullOrEmpty(fileName);
    }
    
    public static bool IsValidStereoTypeForExcelGeneration(this EntityId devianceEntityId){
      return devianceEntityId.HasValidStereoType(GeneratedExcelFileStereoTypeName);
    }

    public static bool HasValidStereoType(this EntityId devianceEntityId, string stereotypeName){
      if(devianceEntityId == null){
        return false;
      }
      
      if(string.IsNullOrEmpty(stereotypeName)){
        return false;
      }
      
      return InternalCheckStereoType(devianceEntityId, stereotypeName);
    }
    
    /// <summary>
    /// Matching is by prefix on hierarchical ids, so an entity whose stereotype derives from the
    /// named one also passes. Example: a required id "A.B" accepts an entity id "A.B.C". Any
    /// missing id from the cache gives false.
    /// </summary>
    private static bool InternalCheckStereoType(this EntityId devianceEntityId, string stereoTypeName){
      if(string.IsNullOrEmpty(devianceEntityId?.StereoTypeId)){
        return false;
      }

      var requiredParentStereotypeHierarchy = ApplicationService.WorkspaceMenu.GetStereoTypeHierarchicalIdByNameFromCache(stereoTypeName);
      if(string.IsNullOrEmpty(requiredParentStereotypeHierarchy)){
        return false;
      }
      
      var deviancesHierarchy = ApplicationService.WorkspaceMenu.GetStereoTypeHierarchicalIdFormCache(devianceEntityId.StereoTypeId);
      if(string.IsNullOrEmpty(deviancesHierarchy)){
        return false;
      }
      
      return deviancesHierarchy.StartsWith(requiredParentStereotypeHierarchy);
    }
    
    /// <summary>
    /// Unlike the view-model overload, a non-Excel name here also posts a localized error to the
    /// output, and excelFileName keeps that name.
    /// </summary>
    public static bool TryGetExcelFileName(
      this EntityId contextOrDevianceEntityId,
      out string excelFileName){
      excelFileName = null;
      
      if(contextOrDevianceEntityId == null){
        return false;
      }
      if(!contextOrDevianceEntityId.TryGetElementName(out excelFileName)){
        return false;
      }
      if(ContextIsExcelFile(excelFileName)){
        return true;
      }
             
      var fileTypeNameExceptionMessage = LocalizationService.BuildMessage(OnlyExcelFileSupportedExceptionMessage);
      OutputProvider.Instance.AddMessage(MessageType.Error, fileTypeNameExceptionMessage);
      return false;
    }
  }
}
