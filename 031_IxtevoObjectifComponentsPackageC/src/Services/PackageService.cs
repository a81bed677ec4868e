/*
 * Reverse engineers the source files in a package's folder into the model after the user confirms.
 * Inside one read-write conversation it asks the language service which source file kinds the
 * model knows and collects matching files from the folder. It then gets merge info from the
 * repository and merges repository code and text into those local files, dropping any file whose
 * merge returns false. The remaining files are filled with their content and sent to the
 * ReverseFiles operation. It then commits and writes management file entries. Progress goes to the
 * output provider; failures become one GeneralError and roll back.
 */
namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Services
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using System.Globalization;
  using System.IO;
  using System.Linq;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
  using Ixtevo.Objectif.Components.LanguageComponent.LanguageClient;
  using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
  using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands;
  using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
  using Ixtevo.RiaFramework.RiaViewModel;

  /// <summary>
  /// Provides operations for handling package operations.
  /// </summary>
  public static class PackageService
  {
    #region Constants

    /// <summary>
    /// The id of the model service.
    /// </summary>
    public const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.LanguageComponentService";

    /// <summary>
    /// The id of the reverse operation.
    /// </summary>
    public const string OperationId = "ReverseFiles";

    #endregion Constants

    #region Methods (2)

    // Public Methods (2) 

    /// <summary>
    /// Shows MsgBox asking if contents of package directory should be used for reverse engineering.
    /// </summary>
    /// <param name="contextViewModel">The context view model.</param>
    /// <param name="resultViewModels">The result view models.</param>
    /// <param name="executeAsync">if set to <c>true</c> [execute asynchronous].</param>
    /// <param name="contextView">The context view.</param>
    public static void Reverse(SystemPackageViewModel contextViewModel, List<ViewModel> resultViewModels, bool executeAsync, object contextView)
    {
      // The package's own name, assigned language and folder path are passed to the general
      // overload.
      Reverse(contextViewModel, contextViewModel.Name, contextViewModel.AssignedLanguage, contextViewModel.AbsolutePath, resultViewModels, executeAsync, contextView);
    }

    /// <summary>
    /// Shows MsgBox asking if contents of package directory should be used for reverse engineering.
    /// </summary>
    /// <param name="contextViewModel">The context view model.</param>
    /// <param name="packageName">Name of the package.</param>
    /// <param name="assignedLanguage">The assigned language.</param>
    /// <param name="absolutePath">The absolute path.</param>
    /// <param name="resultViewModels">The result view models.</param>
    /// <param name="executeAsync">if set to <c>true</c> [execute asynchronous].</param>
    /// <param name="contextView">The context view.</param>
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "want to catch all exceptions to handle errors in one place.")]
    public static void Reverse(ViewModel contextViewModel, string packageName, string assignedLanguage, string absolutePath, List<ViewModel> resultViewModels, bool executeAsync, object contextView)
    {
      // The confirmation comes before any conversation, cursor change or timing, so declining
      // writes nothing at all.
      string caption = LocalizationService.Localize("SystemPackageViewReverseEngineeringFromFileSystemCommand_ConfirmCaption");
      string msg = LocalizationService.Localize("SystemPackageViewReverseEngineeringFromFileSystemCommand_ConfirmQuestion");

      var viewService = ViewModelService.ViewService;

      if (!viewService.Confirm(msg, caption, contextView))
      {
        return;
      }

      var startTime = DateTime.Now;
      string message = string.Empty;
      // Stays true on the early returns (no files found, or none left after merging), so finally
      // rolls those runs back without committing.
      var rollBack = true;

      var conversationData = ViewModelService.StartConversation(ConversationMode.ReadWrite);
      conversationData.ClearSessionAfterOperationCompleted = true;
      try
      {
        ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, null);
        message = LocalizationService.BuildMessage("PackageComponent_Messages_ReverseEngineerFromFileSystem1");
        OutputProvider.Instance.AddMessage(message);
        // A missing folder fails the whole run through the catch block, which reports it under the
        // package name.
        if (!Directory.Exists(absolutePath))
        {
          throw new Exception(string.Format("Path {0} does not exist.", absolutePath));
        }

        // Get information on available source files in model
        SourceFileInfoListViewModel sourceFileInfoListViewModel =
          ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.CoreComponent.CoreServices.LanguageComponentService", "GetSourceFileInfos", contextViewModel, contextViewModel, resultViewModels, executeAsync, conversationData) as SourceFileInfoListViewModel;

        // A result of another type (null after the cast), a null list, or an empty list all end
        // the run as a failure.
        if (sourceFileInfoListViewModel == null || sourceFileInfoListViewModel.SourceFileInfoViews == null || sourceFileInfoListViewModel.SourceFileInfoViews.Count < 1)
        {
          throw new Exception("No source file stereotypes found.");
        }

        message = LocalizationService.BuildMessage("OutputProvider_Succeeded");
        OutputProvider.Instance.AddToLastMessage(message);
        message = LocalizationService.BuildMessage("PackageComponent_Messages_ReverseEngineerFromFileSystem2");
        OutputProvider.Instance.AddMessage(message);

        // Collect the files located in package folder that may be source code files
        var reversedFiles = CmdUtil.GetReverseFilesFromFileSystem(assignedLanguage, absolutePath, sourceFileInfoListViewModel);

        // With zero candidate files, the run reports it and returns; finally rolls back and still
        // writes the duration.
        if (reversedFiles.Count < 1)
        {
          message = LocalizationService.BuildMessage("PackageComponent_Messages_ReverseEngineer_NoFilesToReverseEngineer");
          OutputProvider.Instance.AddMessage(message);
          return;
        }

        // The count is formatted with the invariant culture, so the number looks the same in every
        // locale.
        message = LocalizationService.BuildMessage("PackageComponent_Messages_ReverseEngineer_XFilesFoundToReverseEngineer", reversedFiles.Count.ToString(CultureInfo.InvariantCulture));
        OutputProvider.Instance.AddMessage(message);
        message = LocalizationService.BuildMessage("PackageComponent_Messages_ReverseEngineerFromFileSystem3");
        OutputProvider.Instance.AddMessage(message);

        // get merge info from repository
        var mergeInfo =
          ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.CoreComponent.CoreServices.LanguageComponentService", "GetFileMergeInfo", contextViewModel, reversedFiles, resultViewModels, executeAsync, conversationData) as FileInfoContainerViewModel;

        //// .1. merge code
        string generatedCode = null;
        // Each repository code file must have a local CodeFileInfoModel with an exactly equal
        // FilePath, an ordinal string comparison; one unmatched file fails the whole run.
        foreach (var codeFileInfo in mergeInfo.CodeFileInfos)
        {
          var fileToMergeInto = (CodeFileInfoModel)reversedFiles.FirstOrDefault(f => f is CodeFileInfoModel && ((CodeFileInfoModel)f).FilePath == codeFileInfo.FilePath);
          if (fileToMergeInto == null)
          {
            throw new Exception(string.Format("Cannot find local file info for file '{0}'.", codeFileInfo.FilePath));
          }

          // Bodies scanned from the repository syntax tree are regenerated as a full compilation
          // unit in the local file's language; that text is what gets merged.
          var bodies = LCClient.ScanTreeFromRepositoryForBodies(codeFileInfo.SyntaxTreeView.SyntaxTree, fileToMergeInto.Language);
          if (!fileToMergeInto.Language.Generate(LanguageElementType.COMPILATION_UNIT, bodies, out generatedCode))
          {
            throw new Exception("Code could not be generated!");
          }

          // merge content into file
          if (!CmdUtil.MergeFiles(fileToMergeInto.FilePath, generatedCode, (int)codeFileInfo.CodePage, codeFileInfo.RepositoryTimeStamp))
          {
            // When MergeFiles returns false, the file is dropped from the set to reverse. Only
            // reversedFiles changes, not the collection being iterated.
            reversedFiles.Remove(fileToMergeInto);
          }
        }

        //// .2. merge text
        foreach (var textFileInfo in mergeInfo.TextFileInfos)
        {
          // Text files are matched the same way, but only against TextFileInfoModel entries.
          var fileToMergeInto = (TextFileInfoModel)reversedFiles.FirstOrDefault(f => f is TextFileInfoModel && ((TextFileInfoModel)f).FilePath == textFileInfo.FilePath);

          if (fileToMergeInto == null)
          {
            throw new Exception(string.Format("Cannot find local file info for file '{0}'.", textFileInfo.FilePath));
          }

          // Text content from the repository is merged as it is, without any code generation.
          generatedCode = textFileInfo.Content;

          // merge content into file
          if (!CmdUtil.MergeFiles(fileToMergeInto.FilePath, generatedCode, (int)textFileInfo.CodePage, textFileInfo.RepositoryTimeStamp))
          {
            reversedFiles.Remove(fileToMergeInto);
          }
        }

        //// .3. check clean up
        if (reversedFiles.Count < 1)
        {
          // If every merge returned false, nothing is left to reverse. For example, three files
          // found and three failed merges leave a count of 0, so the run reports this and returns,
          // and finally rolls back.
          message = LocalizationService.BuildMessage("PackageComponent_Messages_ReverseEngineer_NoFilesLeftAfterMerge");
          OutputProvider.Instance.AddMessage(message);
          return;
        }

        message = LocalizationService.BuildMessage("PackageComponent_Messages_ReverseEngineerFromFileSystem4");
        OutputProvider.Instance.AddMessage(message);

        // fill reversed files with content string
        foreach (var vm in reversedFiles)
        {
          // Each remaining file's content is loaded before the files are sent to the ReverseFiles
          // operation.
          CmdUtil.FillFileInfoContent(vm);
        }

        message = LocalizationService.BuildMessage("OutputProvider_Succeeded");
        OutputProvider.Instance.AddToLastMessage(message);
        message = LocalizationService.BuildMessage("PackageComponent_Messages_ReverseEngineerFromFileSystem5");
        OutputProvider.Instance.AddMessage(message);

        // Runs in the same conversation as the earlier calls; its container result is used for the
        // management entries after the commit.
        var result =
          ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, reversedFiles, resultViewModels, executeAsync, conversationData) as FileInfoContainerViewModel;

        message = LocalizationService.BuildMessage("OutputProvider_Succeeded");
        OutputProvider.Instance.AddToLastMessage(message);

        ViewModelService.CommitConversation(conversationData);
        rollBack = false;

        // Management entries are written only after the commit has succeeded.
        CmdUtil.WriteManagementFileEntriesForReversedFiles(result);
      }
      catch (Exception ex)
      {
        // Appends the failure to the progress line that was open, so the step that failed shows as
        // failed.
        message = LocalizationService.BuildMessage("OutputProvider_Failed");
        OutputProvider.Instance.AddToLastMessage(message);

        var summary = LocalizationService.BuildMessage("PackageComponent_Messages_ReverseEngineeringFailed", packageName);
        // Only the exception message is kept, under a summary that names the package.
        ErrorProvider.Instance.AddError(new GeneralError(summary, ex.Message));
        ViewModelService.RollbackConversation(conversationData);
        rollBack = false;
      }
      finally
      {
        if (rollBack)
        {
          ViewModelService.RollbackConversation(conversationData);
        }

        // Once the user has confirmed, the duration is written on every path: success, early
        // return or failure.
        var duration = DateTime.Now - startTime;
        message = LocalizationService.BuildMessage("OutputProvider_Duration", duration.ToString());
        OutputProvider.Instance.AddMessage(message);

        ViewModelService.CursorService.ResetOverrideCursor();
      }
    }
    #endregion Methods
  }
}
