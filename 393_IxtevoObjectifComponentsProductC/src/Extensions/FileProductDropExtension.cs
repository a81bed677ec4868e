/*
 * Handles files or directories dragged from the file system onto a directory product. It shows an
 * import dialog listing the file product names and, if the dialog is confirmed, uploads the paths
 * in a background task. UploadService is initialised in the static constructor before any drop can
 * run. Whatever the dialog outcome, the remaining-files list is cleared so later handlers see no
 * paths, and upload failures are reported through OutputProvider as localized errors rather than
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Extensions
{
  [CLSCompliant(false)]
  public class FileProductDropExtension : FileDropExtension<ViewModel>
  {
    private const string SettingServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.SettingService";
    private const string QuerySelectTargetOperationId = "QuerySelectActivityPortTargetWithSettings";
    private const string UpdateSettingsOperationId = "UpdateSelectTargetSettings";
    private const string ActivityDropService = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivityDropService";
    private const string AddActivityPortsOperationId = "AddActivityPorts";

    public override int Priority => 1;
 
    static FileProductDropExtension()
    {
      UploadService.Init();
    }
    
    /// <summary>
    /// Null-conditional access makes a null target or a missing entity id simply return false.
    /// </summary>
    public override bool CanDropOn(ViewModel targetViewModel)
    {
      return (targetViewModel?.EntityId?.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct");
    }

    public override void DropOn(ViewModel targetViewModel, ref List<string> remainingDragFiles, DragDropType dropType)
    {
      if (!CanDropOn(targetViewModel))
      {
        return;
      }

      // A copy is taken because remainingDragFiles is cleared below while the background upload
      // still needs the paths.
      var dragFiles = remainingDragFiles.ToList();
      var filenames = UploadService.GetFileProductNames(dragFiles);
      var importDialog = UploadService.CreateImportFileProductsDialogView(targetViewModel, filenames);
      importDialog.TargetId = targetViewModel.EntityId;

      // Cancelling the dialog still clears the list, so the drop is consumed without importing
      // anything.
      if (!ViewModelService.ViewService.ShowDialog(importDialog))
      {
        remainingDragFiles.Clear();
        return;
      }

      // The upload runs off the calling thread and DropOn returns before it ends; the fifth
      // argument is true when any dragged path is an existing directory.
      Task.Factory.StartNew(() =>
      {
        try
        {
          UploadService.UploadFromFileSystem(targetViewModel, new List<string>(dragFiles), true, true,
            dragFiles.Any(Directory.Exists), importDialog);
        }
        catch (Exception exception)
        {
          // Exceptions are caught inside the task because nothing waits on it; the exception
          // message is inserted into the localized failure text.
          OutputProvider.Instance.AddMessage(Ixtevo.RiaFramework.RiaServiceInterface.MessageType.Error,
            LocalizationService.BuildMessage("UploadService_UploadFromFileSystem_Failure", exception.Message));
        }
      });

      remainingDragFiles.Clear();
    }  
  }
}
