/*
 * Shows the differences between the local copy of a file product and a freshly downloaded copy in
 * a Visual Studio Code diff window. Execute queries the file product through the conversation of
 * the enclosing compare-directory dialog, downloads it into a new random folder under the temp
 * directory, then launches code with both paths. The queried view model is removed from the
 * factory in finally, whether or not the download or the launch fails.
 */
using System;
using System.IO;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using RiaConversation = Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
  /// <summary>
  /// Opens the file comparison in VSCode.
  /// </summary>
  [CommandPosition(2500)]
  [CommandRequiredAccessRight]
  public class CompareFileViewCompareInVSCodeCommand : ViewModelCommand<CompareFileViewModel>
  {
    public override void Execute( CompareFileViewModel contextViewModel, object contextView )
    {
      GetFileProductViewModel fileProductGitViewModel = null;
      // The top-most view model must be a CompareDirectoryDialogModel, or the cast throws; its
      // conversation is reused for both the query and the download.
      CompareDirectoryDialogModel compareDirectoryDialogModel = ( CompareDirectoryDialogModel ) contextViewModel.TopMostViewModel;
      RiaConversation.ConversationData usedConversation = compareDirectoryDialogModel.UsedConversationData;
      string tempDirectoryPath = null;
      string tempPath = null;
      try
      {
        fileProductGitViewModel = ViewModelService.QueryViewModel<GetFileProductViewModel>( contextViewModel.EntityId, 1,
          usedConversation );
        // A random folder name keeps downloads of files with the same name apart.
        tempDirectoryPath = Path.Combine( Path.GetTempPath(), Path.GetRandomFileName() );
        tempPath = Path.Combine( tempDirectoryPath, fileProductGitViewModel.LocalFileName );
        FileProductService.GetFileProductPath( fileProductGitViewModel, out string directoryPath, out string filePath );
        string fileName = Path.GetFileName( filePath );
        bool aborted;
        DownloadService.DownloadFile( fileProductGitViewModel, tempDirectoryPath, usedConversation,
          DownloadService.CreateConflictDialogForOpeningFile(), out aborted );
        // Both paths are quoted so that spaces survive; for directory D and file a.txt the left
        // argument is "D\a.txt".
        ShellExecuteCompare( $"\"{directoryPath}\\{fileName}\" \"{tempPath}\"" );
      }
      finally
      {
        if ( fileProductGitViewModel != null )
        {
          ViewModelFactory.RemoveViewModelInstanceFromFactory( fileProductGitViewModel );
        }
      }
    }

    private static void ShellExecuteCompare( string argument )
    {
      try
      {
        // -d opens the two paths as a diff and -n opens a new window; any exception from the
        // launch is reported as a localized error instead of propagating.
        WpfViewService.ApplicationService.ShellExecute( "code", $"-d -n {argument}" );
      }
      catch ( Exception )
      {
        OutputProvider.Instance.AddMessage( MessageType.Error,
          LocalizationService.BuildMessage( "ShellExecute_VisualStudioCode_NotFound_Exception" ) );
      }
    }

    public override bool CanExecute( CompareFileViewModel contextViewModel )
    {
      // Only files with changes can be compared.
      return base.CanExecute( contextViewModel ) && ( contextViewModel != null && contextViewModel.EntityId != null ) &&
             contextViewModel.HasChanges;
    }

    public override bool IsVisible( CompareFileViewModel contextViewModel )
    {
      return base.IsVisible( contextViewModel ) && contextViewModel != null && contextViewModel.EntityId != null &&
             contextViewModel.HasChanges;
    }
  }
}
