using System;
using System.IO;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.Commands
{
  /// <summary>
  /// Uploads a chosen file as the dialog's document: a new document is stored first, then the file
  /// goes into its content in the same conversation, as the document dialog's save puts its
  /// template.
  /// </summary>
  [CommandPosition(300)]
  [CommandRequiredAccessRight(AccessKind.List)]
  public class UploadDocumentDialogUploadCommand : ViewModelCommand<UploadDocumentDialogModel>
  {
    public override void Execute(UploadDocumentDialogModel contextViewModel, object contextView)
    {
      string fileName = string.Empty;
      if (!WpfViewService.ApplicationService.ShowOpenFileDialog(ref fileName))
      {
        return;
      }

      ConversationData conversation = ViewModelService.StartConversation(ConversationMode.ReadWrite);
      try
      {
        // The insert returns the stored document with the id and content name the upload needs.
        UploadDocumentDialogModel documentModel = contextViewModel.EntityId == null
          ? ViewModelService.InsertViewModelAndQueryResult<UploadDocumentDialogModel>(contextViewModel, 0, conversation)
          : contextViewModel;

        using (Stream stream = File.OpenRead(fileName))
        {
          ViewModelService.PutLargeData(stream, documentModel.EntityId, documentModel.Content, conversation);
        }

        ViewModelService.CommitConversation(conversation);
      }
      catch (Exception exception)
      {
        ErrorProvider.Instance.AddError(exception);
        ViewModelService.RollbackConversation(conversation);
      }
    }
  }
}
