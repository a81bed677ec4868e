/*
 * Lets a block dialog pick and open its source-code directory, with
 * BlockDialogModel.SourceCodeDirectoryId and SourceCodeDirectoryName as the shared state. The
 * selection command queries the browser service's "QueryBrowser" operation and preloads the
 * current directory when one is set. Its filters limit the browser to packages, directory products
 * and patterns in the owner's pattern hierarchy. The chosen element's id and name are written back
 * to the model, or both are cleared when nothing is selected. The open command resolves a local
 * working folder, or a fresh temp folder, downloads the directory recursively into it and opens it
 * through the shell execute service.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
  /// <summary>
  /// Needs write access because a processed selection overwrites or clears SourceCodeDirectoryId
  /// and SourceCodeDirectoryName on the context model.
  /// </summary>
  [CommandPosition(1600)]
  [CommandRequiredAccessRightAttribute(
    AccessKind.Write)]
  public class BlockDialogSelectSourceCodeDirectoryCommand :
    SelectFromDialogAndProcessCmd<BlockDialogModel, SelectElementDialogModel>
  {
    /// <inheritdoc />
    protected override string ModelServiceId
    {
      get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
    }

    /// <inheritdoc />
    protected override string OperationId
    {
      get { return "QueryBrowser"; }
    }

    /// <inheritdoc />
    protected override IEnumerable<ViewModel> GetInputViewModels(BlockDialogModel contextViewModel)
    {
      // With a directory already chosen, the browser query gets one QueryBrowserInfoModel carrying
      // that id so the dialog can start at it; with none, the base inputs are used unchanged.
      if (contextViewModel.SourceCodeDirectoryId != null)
      {
        List<ViewModel> inputViewModels = new List<ViewModel>
        {
          new QueryBrowserInfoModel
          {
            PreLoadedEntityId = contextViewModel.SourceCodeDirectoryId
          }
        };

        // The list holds exactly one element, so First() is the info model just built; it is
        // initialised as new with a null argument before being returned.
        inputViewModels.First()
                       .InitNew(null);

        return inputViewModels;
      }

      return base.GetInputViewModels(contextViewModel);
    }

    /// <inheritdoc />
    public override IEnumerable<ViewModel> ProcessSelection(BlockDialogModel contextViewModel,
                                                            SelectElementDialogModel dialogModel)
    {
      // A null selection means the user chose nothing; the else branch then clears both id and
      // name so they never point at a stale directory.
      ViewModel selectedElement = dialogModel.SelectedElement;

      if (selectedElement != null)
      {
        // A selected element that fails the dialog's validity check only reports a localized
        // directory-type mismatch error and leaves the model untouched.
        if (!dialogModel.SelectionIsValid)
        {
          ErrorProvider.Instance.AddError(
                                          new GeneralError(
                                                           LocalizationService.BuildMessage(
                                                                                            "BlockComponent_Exceptions_DirectoryTypeMismatch"),
                                                           string.Empty));

          return null;
        }
        
        // The id is taken from any valid selection, but the name is only replaced when the element
        // is a DirectoryProductViewModel; for another type the earlier name remains.
        contextViewModel.SourceCodeDirectoryId = selectedElement.EntityId;

        if (selectedElement is DirectoryProductViewModel directoryViewModel)
        {
          contextViewModel.SourceCodeDirectoryName = directoryViewModel.Name;
        }
      }
      else
      {
        contextViewModel.SourceCodeDirectoryId = null;
        contextViewModel.SourceCodeDirectoryName = null;
      }

      // Every path ends by returning null; the result of the selection lives only in the changed
      // context model.
      return null;
    }

    /// <inheritdoc />
    protected override void SetupDialog(BlockDialogModel contextViewModel, SelectElementDialogModel dialogModel)
    {
      // set the valid kind for the directory product
      dialogModel.AddValidViewModelType(typeof(DirectoryProductViewModel));

      // When the dialog carries a preloaded entity id, the browser tree is expanded down to that
      // entity so it is visible on opening.
      if (dialogModel.PreloadedEntityId != null)
      {
        BrowserService.ExpandSelectElementBrowser(dialogModel, dialogModel.PreloadedEntityId);
      }
    }

    /// <inheritdoc />
    protected override IEnumerable<Filter> GetFilters(BlockDialogModel contextViewModel)
    {
      // Package is treated as base class of Pattern. Package is cumulated with operator or because Pattern will not be included for the "IsOfType"-Command for Package
      CombinedCondition finalPackageCondition = new CombinedCondition();
      // The first sub-condition has no combination operator; the next two are joined to it with
      // OR, and the hierarchy check is joined with AND.
      finalPackageCondition.AddSubCondition(new PredicateCondition {PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"});
      finalPackageCondition.AddSubCondition(new PredicateCondition {PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct", CombinationOperatorToPreviousCondition = Operator.OR});
      finalPackageCondition.AddSubCondition(new PredicateCondition {PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern", CombinationOperatorToPreviousCondition = Operator.OR});
      // The hierarchy check is scoped to the owner entity's Id, so OwnerEntityId must be set
      // before the filters are built.
      finalPackageCondition.AddSubCondition(new PredicateCondition {PredicateType = "IsElementInPatternHierarchy", Param = contextViewModel.OwnerEntityId.Id, CombinationOperatorToPreviousCondition = Operator.AND, Negate = false});
      
      // Order of filters is important as matchers are called in exactly this order
      return new[]
                   {   
                     new Filter
                     {
                       // The first filter applies the combined condition to every collection ("*")
                       // of any IElement. The second narrows the Packages collection of an
                       // IPackage to packages whose hierarchy contains an element with a
                       // DirectoryProduct stereotype.
                       ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                       CollectionName = "*",
                       Condition = finalPackageCondition
                     },
                     new Filter
                     {
                       ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                       CollectionName = "Packages",
                       Condition =
                         new PredicateCondition
                         {
                           PredicateType = "AnyElementInHierarchyHasStereotypeIn",
                           Param = "DirectoryProduct"
                         }
                     }
                   };
    }

    /// <inheritdoc />
    public override void Execute(
      BlockDialogModel contextViewModel, object contextView)
    {
      // Adds nothing to the base behaviour; the dialog flow is run entirely by the base class.
      base.Execute(contextViewModel, contextView);
    }

  }

  #region OpenDirectory

  /// <summary>
  /// Only read access is needed because the command downloads and opens the directory without
  /// changing the model.
  /// </summary>
  [CommandPosition(1700)]
  [CommandRequiredAccessRightAttribute(
    AccessKind.Read)]
  public class BlockDialogOpenCodeFileDirectoryCommand : ViewModelCommand<BlockDialogModel>
  {
    /// <inheritdoc />
    public override void Execute(BlockDialogModel contextViewModel, object contextView)
    {
      // Get local path of the directory
      string path = System.Environment.ExpandEnvironmentVariables(ViewModelService.QueryViewModel<GetDirectoryProductViewModel>(contextViewModel.SourceCodeDirectoryId, 0).CurrentUserWorkingFolderPath ?? string.Empty);

      // If we don't have a local path, create a temp
      if (string.IsNullOrWhiteSpace(path))
      {
        // Fallback target: the system temp path joined with a new GUID in "N" format (32 hex
        // digits, no dashes), so each call gets its own empty folder.
        path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid().ToString("N"));
      }

      // Create directory if it does not exist
      if (!System.IO.Directory.Exists(path))
      {
        // The target folder is created before the download so that it exists whether it came from
        // the working-folder path or the temp fallback.
        System.IO.Directory.CreateDirectory(path);
      }

      // Declared outside the try so the finally block can remove the queried view model from the
      // factory even when the download throws; the null check covers a failing QueryViewModel.
      GetDirectoryProductDialogViewModel getDirectoryProductDialogModel = null;
      try
      {
        // Get DirectoryProductDialogViewModel for Download
        getDirectoryProductDialogModel = ViewModelService.QueryViewModel<GetDirectoryProductDialogViewModel>(
                                                                                                             contextViewModel.SourceCodeDirectoryId,
                                                                                                             1);

        // Recursive is set so subdirectories are downloaded as well, not only the top-level files.
        getDirectoryProductDialogModel.LocalPath = path;
        getDirectoryProductDialogModel.Recursive = true;

        // Download of the directory
        if (DownloadService.TryDownloadDirectory(getDirectoryProductDialogModel))
        {
          // open directory
          ShellExecuteService
            .ShellExecuteOpenWithVSCode(ShellExecuteService.CreatePathWithDoubleQuotes(path));
        }
      }
      finally
      {
        // Removing the instance from the factory runs whether or not the download succeeded; the
        // folder is only opened when TryDownloadDirectory returns true.
        if(getDirectoryProductDialogModel != null)
          ViewModelFactory.RemoveViewModelInstanceFromFactory(getDirectoryProductDialogModel);
      }
    }

    /// <inheritdoc />
    public override bool CanExecute(BlockDialogModel contextViewModel)
    {
      // Both the base rules and the model's CanOpenSourceCodeDirectory flag must hold.
      return base.CanExecute(contextViewModel) && contextViewModel.CanOpenSourceCodeDirectory;
    }

    public FileInfoViewModel CollectDirectoryToTempFile(BlockDialogModel contextViewModel)
    {
      // Separate from Execute: it hands the current SourceCodeDirectoryId to DownloadService and
      // returns its FileInfoViewModel, without the folder handling above.
      return DownloadService.CollectDirectoryToTempFile(contextViewModel.SourceCodeDirectoryId);
    }
  }

  #endregion
}
