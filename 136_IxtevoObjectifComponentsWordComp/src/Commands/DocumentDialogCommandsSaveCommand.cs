/*
 * Saves a document dialog and closes it once the save succeeds. A dialog without an EntityId is
 * created in one of two ways: by a server operation when a template is chosen, or, when none is
 * chosen, by inserting the model and uploading a base Word file stamped with the session user and
 * the current UTC time. A dialog that already has an EntityId is updated. BeginExecute runs
 * Execute on a background task with IsWorking set, and its continuation reports any exception that
 * escapes. A failure in the base-file path is rolled back and returns early, which leaves the
 * dialog open.
 */
using Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels;
using Ixtevo.Objectif.Components.WordComponent.WordConstants;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.WordComponent.WordViewModels.Commands
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading.Tasks;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer;
    using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels;
    using Ixtevo.Objectif.Components.WordComponent.WordConstants;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

    [CommandContext(typeof(DocumentDialogModel))]
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Create | AccessKind.Write)]
	public class DocumentDialogCommandsSaveCommand : ViewModelCommand<ViewModel>, IAsyncViewModelCommand
    {
        /// <summary>
        /// Id of the service that creates a document from a template, used together with
        /// OperationId.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.WordComponent.WordServices.DocumentationService";

        private const string OperationId = "CreateDocumentFromTemplate";

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // This is a hard cast, so any other context type throws InvalidCastException. The
            // CommandContext attribute binds the command to DocumentDialogModel.
            var documentModel = (DocumentDialogModel)contextViewModel;
            ViewModelFactory.RemoveViewModelInstanceFromFactory(documentModel, true);
            // A null EntityId means the document does not exist yet and must be created. Otherwise
            // the existing entity is updated.
            if (documentModel.EntityId == null)
            {
                if (documentModel.DocumentTemplateId != null)
                {
                    // The template path runs the operation with the parent view model and
                    // OwnerEntityId as context and an empty list. No conversation is started here.
                    ViewModelService.ExecuteOperation(ModelServiceId, OperationId, documentModel.ParentViewModel, documentModel.OwnerEntityId, documentModel, new List<ViewModel>(), false, null);
                }
                else
                {
                    var conversation = ViewModelService.StartConversation(ConversationMode.ReadWrite);
                    try
                    {
                        // GetExtension keeps the leading dot, so a base file name ending in .docx
                        // stores ".docx" as the data format.
                        documentModel.DataFormat = Path.GetExtension(WORDDOCUMENT.BASE_TEMPLATE_FILE_NAME);
                        // The insert must come before the upload, because PutLargeData needs the
                        // EntityId that the insert produces. documentModel is replaced by the
                        // queried instance.
                        documentModel = ViewModelService.InsertViewModelAndQueryResult<DocumentDialogModel>(documentModel, 0, conversation);

                        var documentComposer = new DocumentFactory().LoadTextDocument(WORDDOCUMENT.GetBaseTemplateFileFullName());
                        var osi = ViewModelService.SessionInfo as ObjectifSessionInfo;
                        // Without an ObjectifSessionInfo, the author property is set to an empty
                        // string.
                        documentComposer.UpdateDocumentProperties(osi == null ? string.Empty : osi.UserName, DateTime.UtcNow, true);

                        using (var stream = documentComposer.GetDocumentAsStream(Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer.FileFormat.Word))
                        {
                            // The composed document stream is uploaded as the new entity's Content
                            // blob and is disposed once the upload ends.
                            ViewModelService.PutLargeData(stream, documentModel.EntityId, documentModel.Content, conversation);
                        }

                        // The commit happens only after both the insert and the upload have
                        // succeeded, so a failed upload also undoes the insert through the
                        // rollback below.
                        ViewModelService.CommitConversation(conversation);
                    }
                    catch (Exception ex)
                    {
                        // Errors are reported and rolled back here rather than rethrown, and the
                        // dialog stays open with the user's input.
                        ErrorProvider.Instance.AddError(ex);
                        ViewModelService.RollbackConversation(conversation);
                        this.IsWorking = false;
                        return;
                    }
                    finally
                    {
                        // This runs on success and on failure alike. If the insert threw,
                        // documentModel still refers to the dialog model.
                        if (documentModel != null)
                        {
                            ViewModelFactory.RemoveViewModelInstanceFromFactory(documentModel, true);
                        }
                    }
                }
            }
            else
            {
                ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, documentModel);
            }

            // Reached only after a successful save, so the dialog closes and is marked clean.
            contextViewModel.IsDirty = false;
            this.IsWorking = false;
            ViewModelService.ViewService.CloseView(contextView);
        }

        /// <inheritdoc />
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            // IsWorking is set before the task starts, so the busy state is visible as soon as
            // BeginExecute returns.
            this.IsWorking = true;
            var backgroundTask = Task.Factory.StartNew(() => this.Execute(contextViewModel, contextView));
            // The continuation runs whether Execute succeeds or faults. It reports each inner
            // exception of a faulted task separately, which covers the template and update paths
            // that Execute itself does not catch.
            backgroundTask.ContinueWith(
                a =>
                {
                    if (backgroundTask.IsFaulted && backgroundTask.Exception != null)
                    {
                        foreach (var ex in backgroundTask.Exception.InnerExceptions)
                        {
                            ErrorProvider.Instance.AddError(ex);
                        }
                    }

                    // This always clears the busy flag, even when Execute has already cleared it
                    // or has thrown.
                    this.IsWorking = false;
                });
        }
    }
}
