/*
 * Moves binary file content between the model and the local file system in both directions.
 * Reverse reads the file from disk into the model inside a read-write conversation, then commits
 * or rolls back. Generate writes the model content to disk and can ask first if the local file
 * differs. Both fetch a BinaryFileInfoModel through the same service operation, build the disk
 * path from it, and compare bytes with ByteArraysEqual. IsInValidPsmPackage checks a file's
 * ancestry by type name.
 */
namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Services
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using System.IO;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
  using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands;
  using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
  using Ixtevo.RiaFramework.RiaViewModel;

  /// <summary>
  /// Provides operations for handling binary file operations.
  /// </summary>
  public static class BinaryFileService
  {
    #region Constants and Fields
    /// <summary>
    /// Compared against the runtime full type name of each ancestor, so the PSM view model type is
    /// matched by name only.
    /// </summary>
    private static readonly string PsmViewModelType = "Ixtevo.Objectif.Components.PsmBrowserComponent.PsmBrowserViewModels.PSMViewModel";
    private static readonly string ServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.LanguageComponentService";
    private static readonly string GetBinaryFileInfoOperationId = "GetBinaryFileInfo";
    private static readonly string UpdateBinaryFileContentOperationId = "UpdateBinaryFileContent";
    #endregion

    #region Public Methods
    /// <summary>
    /// Reverses the specified context view model.
    /// </summary>
    /// <param name="contextViewModel">The context view model.</param>
    public static void Reverse(ViewModel contextViewModel)
    {
      // Runs synchronously, with the context view model as the only result view model and no view
      // as owner of the confirmation dialog.
      Reverse(contextViewModel, new List<ViewModel> { contextViewModel }, false, null);
    }

    /// <summary>
    /// Reverses the specified context view model.
    /// </summary>
    /// <param name="contextViewModel">The context view model.</param>
    /// <param name="resultViewModels">The result view models.</param>
    /// <param name="executeAsync">if set to <c>true</c> execute asynchronous.</param>
    /// <param name="contextView">The context view.</param>
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "want to catch all exceptions to handle errors in one place.")]
    public static void Reverse(ViewModel contextViewModel, List<ViewModel> resultViewModels, bool executeAsync, object contextView)
    {
      var startTime = DateTime.Now;
      // Stays true until a commit succeeds or the catch block has already rolled back. Any early
      // return, such as a declined confirmation, therefore leaves the conversation to be rolled
      // back in finally.
      var rollBack = true;
      var cancel = false;

      var conversationData = ViewModelService.StartConversation(ConversationMode.ReadWrite);
      conversationData.ClearSessionAfterOperationCompleted = true;
      try
      {
        // The wait cursor is reset in finally on every path, including cancel and error.
        ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, null);
        var contentViewModel = (BinaryFileInfoModel)ViewModelService.ExecuteOperation(ServiceId, GetBinaryFileInfoOperationId, contextViewModel, contextViewModel, null, false, conversationData);
        // Name and Extension are joined directly, so Extension must carry its dot. For example,
        // Name "logo" and Extension ".png" under AbsolutePath "src" give a path ending in
        // "logo.png" inside "src".
        var filePath = Path.Combine(contentViewModel.AbsolutePath, contentViewModel.Name + contentViewModel.Extension);
        if (!File.Exists(filePath))
        {
          // Thrown inside try, so a missing file is reported through the error provider and the
          // conversation is rolled back.
          throw new FileNotFoundException("File '" + filePath + "' not found.");
        }

        var readFileContent = CmdUtil.ReadBinaryFileFromFileSystem(contentViewModel, string.Empty, false);

        // Identical bytes mean the file holds nothing new. The user must confirm a forced reverse,
        // and declining sets cancel so no duration message is written.
        if (ByteArraysEqual(contentViewModel.Content, readFileContent))
        {
          var caption = LocalizationService.Localize("BinaryFileViewReverseEngineeringCommand_ConfirmCaption_ForceReverseEngineering");
          var msg = LocalizationService.Localize("BinaryFileViewReverseEngineeringCommand_ConfirmQuestion_ForceReverseEngineering");
          if (!ViewModelService.ViewService.Confirm(msg, caption, contextView))
          {
            cancel = true;
            return;
          }
        }

        // The disk bytes replace the model content, and the update runs in the same conversation
        // so the commit below covers it.
        contentViewModel.Content = readFileContent;
        ViewModelService.ExecuteOperation(ServiceId, UpdateBinaryFileContentOperationId, contentViewModel, contentViewModel, null, false, conversationData);

        // rollBack is cleared only after the commit returns, so an exception during the commit
        // still reaches the catch block and its rollback.
        ViewModelService.CommitConversation(conversationData);
        rollBack = false;

        var successful = LocalizationService.BuildMessage("PackageComponent_Messages_FileReversed", filePath);
        OutputProvider.Instance.AddMessage(successful);
      }
      catch (Exception ex)
      {
        // The catch block rolls back itself and clears the flag, so finally does not roll back a
        // second time.
        ErrorProvider.Instance.AddError(ex);
        ViewModelService.RollbackConversation(conversationData);
        rollBack = false;
      }
      finally
      {
        if (rollBack)
        {
          ViewModelService.RollbackConversation(conversationData);
        }

        // The duration is written after success and after errors, but not when the user declined.
        if (!cancel)
        {
          var duration = DateTime.Now - startTime;
          var message = LocalizationService.BuildMessage("OutputProvider_Duration", duration.ToString());
          OutputProvider.Instance.AddMessage(message);
        }

        ViewModelService.CursorService.ResetOverrideCursor();
      }
    }

    /// <summary>
    /// Generates the specified context view model.
    /// </summary>
    /// <param name="contextViewModel">The context view model.</param>
    /// <param name="getExecuteAsync">if set to <c>true</c> [get execute async].</param>
    /// <param name="confirmIfLocalFileHasChanged">if set to <c>true</c> [confirm if local file has changed].</param>
    public static void Generate(BinaryFileViewModel contextViewModel, bool getExecuteAsync, bool confirmIfLocalFileHasChanged)
    {
      // Unlike Reverse, no conversation, wait cursor or error handling is used, so exceptions
      // reach the caller.
      var contentViewModel = (BinaryFileInfoModel)ViewModelService.ExecuteOperation(ServiceId, GetBinaryFileInfoOperationId, contextViewModel, contextViewModel, null, false, null);
      var filePath = Path.Combine(contentViewModel.AbsolutePath, contentViewModel.Name + contentViewModel.Extension);

      // Disk content is compared only if the file exists and the caller asks for it; otherwise the
      // write below runs directly.
      if (File.Exists(filePath) & confirmIfLocalFileHasChanged)
      {
        var readFileContent = CmdUtil.ReadBinaryFileFromFileSystem(contentViewModel, string.Empty, false);
        // Different bytes on disk mean local changes would be overwritten, so the user must agree
        // first.
        if (!ByteArraysEqual(contentViewModel.Content, readFileContent))
        {
          var tempCaption = LocalizationService.Localize("BinaryFileViewGenerateCommand_ConfirmCaption_OverwriteLocalFile");
          var tempMsg = LocalizationService.Localize("BinaryFileViewGenerateCommand_ConfirmQuestion_OverwriteLocalFile");
          if (!ViewModelService.ViewService.Confirm(tempMsg, tempCaption, null))
          {
            return;
          }
        }
      }

      CmdUtil.WriteBinaryFileToFileSystem(filePath, contentViewModel.Content);
    }

    /// <summary>
    /// Determines whether [is in valid PSM package] [the specified context view model].
    /// </summary>
    /// <param name="contextViewModel">The context view model.</param>
    /// <returns>
    ///   <c>true</c> if [is in valid PSM package] [the specified context view model]; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsInValidPsmPackage(BinaryFileViewModel contextViewModel)
    {
      // A null view model is never in a PSM package.
      if (contextViewModel == null)
      {
        return false;
      }

      // The direct parent must be a system package. The loop below then starts at that same parent
      // and walks up until an ancestor's type name matches the PSM view model.
      if (!(contextViewModel.ParentViewModel is SystemPackageViewModel))
      {
        return false;
      }

      var isPsmPackage = false;

      for (var viewModel = contextViewModel.ParentViewModel; viewModel != null; viewModel = viewModel.ParentViewModel)
      {
        if (viewModel.GetType().FullName == PsmViewModelType)
        {
          isPsmPackage = true;
          break;
        }
      }

      return isPsmPackage;
    }
    #endregion

    /// <summary>
    /// Compares lengths first, then advances i while the bytes match, so the arrays are equal only
    /// if i reaches the end. For example, {1,2,3} against {1,2,4} stops at i = 2 and returns false.
    /// Two empty arrays return true, and a null array throws NullReferenceException.
    /// </summary>
    private static bool ByteArraysEqual(byte[] a1, byte[] b1)
    {
      if (a1.Length != b1.Length)
      {
        return false;
      }

      int i = 0;
      while ((i < a1.Length) && (a1[i] == b1[i]))
      {
        i++;
      }

      return (i == a1.Length);
    }
  }
}
