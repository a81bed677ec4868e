/*
 * Saves a document template dialog and closes it once the save succeeds. A template without an
 * EntityId is inserted, and a base Word file, stamped with the session user and the current UTC
 * time, is uploaded as its template content; both steps run in one read-write conversation. An
 * existing template is updated instead. BeginExecute runs Execute on a background task with
 * IsWorking set, and its continuation reports any exception that escapes. A failure during
 * creation is rolled back and returns early, which leaves the dialog open.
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
    using System.IO;
    using System.Threading.Tasks;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer;
    using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels;
    using Ixtevo.Objectif.Components.WordComponent.WordConstants;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

    [CommandContext(typeof(DocumentTemplateDialogModel))]
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Create | AccessKind.Write)]
	public class DocumentTemplateDialogCommandsSaveCommand : ViewModelCommand<ViewModel>, IAsyncViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // This is a hard cast, so any context type other than DocumentTemplateDialogModel
            // throws InvalidCastException.
            var documentModel = (DocumentTemplateDialogModel)contextViewModel;
            ViewModelFactory.RemoveViewModelInstanceFromFactory(documentModel, true);

            // A null EntityId marks a new template. Unlike document saving, there is no
            // template-based creation path here.
            if (documentModel.EntityId == null)
            {
                var conversation = ViewModelService.StartConversation(ConversationMode.ReadWrite);
                try
                {
                    // GetExtension includes the dot, so a base file name ending in .docx stores
                    // ".docx".
                    documentModel.DataFormat = Path.GetExtension(WORDDOCUMENT.BASE_TEMPLATE_FILE_NAME);
                    // The insert must precede the upload, because the upload is keyed by the
                    // EntityId of the queried result.
                    documentModel = ViewModelService.InsertViewModelAndQueryResult<DocumentTemplateDialogModel>(documentModel, 0, conversation);

                    var documentComposer = new DocumentFactory().LoadTextDocument(WORDDOCUMENT.GetBaseTemplateFileFullName());
                    var osi = ViewModelService.SessionInfo as ObjectifSessionInfo;
                    documentComposer.UpdateDocumentProperties(osi == null ? string.Empty : osi.UserName, DateTime.UtcNow, true);

                    using (var stream = documentComposer.GetDocumentAsStream(Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer.FileFormat.Word))
                    {
                        // Templates store the uploaded file in TemplateContent rather than
                        // Content.
                        ViewModelService.PutLargeData(stream, documentModel.EntityId, documentModel.TemplateContent, conversation);
                    }

                    // The commit follows both the insert and the upload, so a failed upload also
                    // rolls back the inserted template.
                    ViewModelService.CommitConversation(conversation);
                }
                catch (Exception ex)
                {
                    // Failures are reported and rolled back, not rethrown, and the dialog stays
                    // open with the user's input.
                    ErrorProvider.Instance.AddError(ex);
                    ViewModelService.RollbackConversation(conversation);
                    this.IsWorking = false;
                    return;
                }
            }
            else
            {
                // An existing template is updated; this path is not wrapped in a conversation or
                // try block here.
                ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, documentModel);
            }

            // Reached only after a successful save, so the dialog is marked clean and closed.
            contextViewModel.IsDirty = false;
            this.IsWorking = false;
            ViewModelService.ViewService.CloseView(contextView);
        }

        /// <inheritdoc />
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            // The busy flag is set synchronously before the background task starts.
            this.IsWorking = true;
            var backgroundTask = Task.Factory.StartNew(() => this.Execute(contextViewModel, contextView));
            // The continuation runs in every case. It reports each inner exception from a faulted
            // task, which covers the update path that Execute leaves uncaught, and then clears
            // IsWorking.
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

                    this.IsWorking = false;
                });
        }
    }
}
