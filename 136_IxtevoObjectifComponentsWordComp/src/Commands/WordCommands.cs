/*
 * Defines the commands the framework offers for document, document template, pattern and dialog
 * view models. Six of them pass the context view model to UncustomizedDocumentService and differ
 * only in the method called and its flags. The pattern command builds a DocumentDialogModel from
 * its context and shows it as a dialog. The two save-and-new commands first persist the current
 * dialog. That is done either through a server operation, or by inserting the entity and writing
 * the base Word template as its content inside one conversation. They then create a fresh dialog
 * under the same parent, copy its static data across and swap the window's data context to it, and
 * their BeginExecute runs that work on a background task while IsWorking is set.
 */
using Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels;
using Ixtevo.Objectif.Components.WordComponent.WordConstants;
using Ixtevo.Objectif.Components.WordComponent.WordViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.WordComponent.WordViewModels.Commands
{
    /// <summary>
    /// The uncustomized commands work on a plain Word copy of the content, without the add-in
    /// customization. CommandPosition orders them within each context.
    /// </summary>
    [CommandContext("Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.DocumentViewModel")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(1200)]
    public class DocumentViewWordCommandsEditUncustomizedDocumentContentCommand : ViewModelCommand<ViewModel>
    {
        /// <summary>
        /// The cast assumes the context is a DocumentViewModel, matching the CommandContext
        /// attribute; any other type throws InvalidCastException here.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // This command and the two below differ only in flags: here the content is editable
            // and not generated, 1300 is read-only, and 1400 generates the content before opening
            // it editable.
            UncustomizedDocumentService.OpenDocument((DocumentViewModel)contextViewModel, readOnly: false, generateContent: false);
        }
    }

    [CommandContext("Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.DocumentViewModel")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(1300)]
    public class DocumentViewWordCommandsShowUncustomizedDocumentContentCommand : ViewModelCommand<ViewModel>
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            UncustomizedDocumentService.OpenDocument((DocumentViewModel)contextViewModel, readOnly: true, generateContent: false);
        }
    }

    [CommandContext("Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.DocumentViewModel")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(1400)]
    public class DocumentViewWordCommandsGenerateContentAndOpenUncustomizedDocumentCommand : ViewModelCommand<ViewModel>
    {
        /// <summary>
        /// generateContent: true is the only difference from the edit command at position 1200.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            UncustomizedDocumentService.OpenDocument((DocumentViewModel)contextViewModel, readOnly: false, generateContent: true);
        }
    }

    [CommandContext("Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.DocumentTemplateViewModel")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(1000)]
    public class DocumentTemplateViewWordCommandsEditUncustomizedDocumentTemplateContentCommand : ViewModelCommand<ViewModel>
    {
        /// <summary>
        /// Templates take no generateContent flag; this editable command and the read-only one
        /// below share the same call.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            UncustomizedDocumentService.OpenDocumentTemplate((DocumentTemplateViewModel)contextViewModel, readOnly: false);
        }
    }

    [CommandContext("Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.DocumentTemplateViewModel")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(1100)]
    public class DocumentTemplateViewWordCommandsShowUncustomizedDocumentTemplateContentCommand : ViewModelCommand<ViewModel>
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            UncustomizedDocumentService.OpenDocumentTemplate((DocumentTemplateViewModel)contextViewModel, readOnly: true);
        }
    }

    [CommandContext("Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.DocumentViewModel")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(1500)]
    public class DocumentViewWordCommandsUploadContentCommand : ViewModelCommand<ViewModel>
    {
        /// <summary>
        /// Uploads rather than opens, but uses the same cast and service as the open commands.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            UncustomizedDocumentService.UploadDocument((DocumentViewModel)contextViewModel);
        }
    }

    /// <summary>
    /// The ModelServiceId, OperationId, refresh list and query depth overrides serve the
    /// ExecuteWithDialogCmd base class; Execute itself only builds and shows the dialog.
    /// </summary>
    [CommandContext("Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel")]
    [CommandRequiredAccessRight(AccessKind.Create)]
    [CommandPosition(100)]
    public class PatternDocumentCommandsCreateDocumentCommand : ExecuteWithDialogCmd<ViewModel, DocumentDialogModel>
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.WordComponent.WordServices.DocumentationService"; }
        }

        protected override string OperationId
        {
            get { return "CreateDocumentFromTemplate"; }
        }

        /// <summary>
        /// Only the pattern the command was run on is refreshed after the operation, not any other
        /// open view.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, DocumentDialogModel inputViewModel)
        {
            return new List<ViewModel>
                       { 
                           contextViewModel
                       };
        }

        /// <summary>
        /// Defers to the base class, so whether the operation runs asynchronously is decided there.
        /// </summary>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, DocumentDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel,inputViewModel);
        }

        /// <summary>
        /// Passed to InitViewModel in Execute; the save-and-new command below uses its own constant
        /// with the same value 2 for the dialogs it creates.
        /// </summary>
        protected override int DialogModelQueryDepth
        {
            get { return 2; }
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The dialog is built from the pattern context, so its parent and owner come from that
            // pattern.
            DocumentDialogModel dialogModel = ViewModelService.InitViewModel<DocumentDialogModel>(
                    contextViewModel,
                    DialogModelQueryDepth);

            ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
        }
    }

    [CommandContext("Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.DocumentDialogModel")]
    [CommandRequiredAccessRight(AccessKind.Create)]
    [CommandPosition(100)]
    public class DocumentDialogCommandsSaveAndNewCommand : ViewModelCommand<ViewModel>, IAsyncViewModelCommand
    {
        private const string ModelServiceId = "Ixtevo.Objectif.Components.WordComponent.WordServices.DocumentationService";
        private const string OperationId = "CreateDocumentFromTemplate";
        private const int DialogModelQueryDepth = 2;

        /// <summary>
        /// With a template id, the server operation creates the document and nothing is refreshed.
        /// Without one, the entity is inserted and filled with the base template inside one
        /// conversation. Errors in that branch are reported and rolled back but not rethrown, so a
        /// new dialog is still returned. Errors from ExecuteOperation propagate to the caller.
        /// </summary>
        public DocumentDialogModel SaveDialogAndInitNew(DocumentDialogModel contextViewModel)
        {
            DocumentDialogModel dialogModel = contextViewModel;
            ViewModel parent = dialogModel.ParentViewModel;

            if (dialogModel.DocumentTemplateId != null)
            {
                // The empty list means no view model is refreshed after creation.
                ViewModelService.ExecuteOperation(ModelServiceId, OperationId, parent, dialogModel.OwnerEntityId, dialogModel, new List<ViewModel>());
            }
            else
            {
                // Without a document template, the base template file is copied into the document, so the format is Word
                ConversationData conversation = ViewModelService.StartConversation(ConversationMode.ReadWrite);
                try
                {
                    // Path.GetExtension keeps the leading dot, so DataFormat holds the dotted
                    // extension of the base template file name.
                    dialogModel.DataFormat = System.IO.Path.GetExtension(WORDDOCUMENT.BASE_TEMPLATE_FILE_NAME);
                    // The insert must come first so that EntityId and Content used by PutLargeData
                    // exist. The queried result replaces the local variable, so the removal and
                    // copy below act on it rather than on the original dialog.
                    dialogModel = ViewModelService.InsertViewModelAndQueryResult<DocumentDialogModel>(dialogModel, 0, conversation);

                    ITextDocument textDocument = new DocumentFactory().LoadTextDocument(WORDDOCUMENT.GetBaseTemplateFileFullName());
                    // The user name falls back to an empty string when the session info is not an
                    // ObjectifSessionInfo; the time is stamped in UTC.
                    textDocument.UpdateDocumentProperties(
                        (ViewModelService.SessionInfo as CoreComponent.CoreViewDatas.ObjectifSessionInfo)?.UserName ?? string.Empty,
                        DateTime.UtcNow,
                        updateAccessTime: true);

                    // The stream is disposed once PutLargeData returns.
                    using (System.IO.Stream stream = textDocument.GetDocumentAsStream(FileFormat.Word))
                    {
                        ViewModelService.PutLargeData(
                            stream,
                            dialogModel.EntityId,
                            dialogModel.Content,
                            conversation);
                    }

                    // Committed only after both the insert and the content write succeed; a
                    // failure in either rolls back both.
                    ViewModelService.CommitConversation(conversation);
                }
                catch (Exception exception)
                {
                    // The error is reported and swallowed, so execution continues to build the
                    // next dialog.
                    ErrorProvider.Instance.AddError(exception);
                    ViewModelService.RollbackConversation(conversation);
                }
            }

            // Dropped from the factory before the new dialog is initialized, so the factory no
            // longer holds the saved instance.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
            // Create a new dialog
            DocumentDialogModel newDialog = ViewModelService.InitViewModel<DocumentDialogModel>(
                    parent,
                    dialogModel.OwnerEntityId,
                    DialogModelQueryDepth);
            // The parent is set explicitly on the new dialog as well as passed to InitViewModel.
            newDialog.SetParentViewModel(parent);

            // Static data is copied from the saved dialog, which in the no-template branch is the
            // re-queried instance.
            CoreComponent.CoreViewModels.Services.DialogSaveAndNewService.CopyStaticDialogData(dialogModel, newDialog);

            return newDialog;
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The as cast yields null for any other context type, and SaveDialogAndInitNew then
            // throws when it reads ParentViewModel.
            DocumentDialogModel dialogModel = SaveDialogAndInitNew(contextViewModel as DocumentDialogModel);

            // The window keeps its place but is rebound from the saved dialog to the new one, and
            // then the first field takes focus.
            CoreComponent.CoreViewServices.WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, dialogModel);
            CoreComponent.CoreViewServices.WpfViewService.PaneService.FocusFirstElement(dialogModel);
        }

        /// <summary>
        /// Returns right away: IsWorking stays true until the continuation runs. That continuation
        /// runs whether Execute succeeded or failed, so IsWorking is always cleared.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            var task = System.Threading.Tasks.Task.Factory.StartNew(() => Execute(contextViewModel, contextView));
            task.ContinueWith(a =>
            {
                //get exceptions inside inner exceptions
                if (task.IsFaulted && task.Exception != null)
                {
                    // A faulted task wraps its errors in an AggregateException; each inner
                    // exception is reported on its own.
                    foreach (Exception e in task.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(e);
                    }
                }

                //update isWorking after all working threads are finished
                IsWorking = false;
            });
        }
    }

    /// <summary>
    /// Differs from the document version in three ways: there is no template-id branch, so the base
    /// template is always written; the new dialog uses query depth 0; and the old dialog is removed
    /// from the factory only after the window has switched to the new one.
    /// </summary>
    [CommandContext("Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.DocumentTemplateDialogModel")]
    [CommandRequiredAccessRight(AccessKind.Create)]
    [CommandPosition(100)]
    public class DocumentTemplateDialogCommandsSaveAndNewCommand : ViewModelCommand<ViewModel>, IAsyncViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The direct cast throws InvalidCastException for any other context type.
            DocumentTemplateDialogModel dialogModel = (DocumentTemplateDialogModel)contextViewModel;
            ViewModel parent = dialogModel.ParentViewModel;

            // The base template file is copied into the document template, so the format is Word
            ConversationData conversation = ViewModelService.StartConversation(ConversationMode.ReadWrite);
            try
            {
                dialogModel.DataFormat = System.IO.Path.GetExtension(WORDDOCUMENT.BASE_TEMPLATE_FILE_NAME);
                // Inserting first provides the EntityId and TemplateContent targets; the
                // re-queried instance replaces the local variable.
                dialogModel = ViewModelService.InsertViewModelAndQueryResult<DocumentTemplateDialogModel>(dialogModel, 0, conversation);

                ITextDocument textDocument = new DocumentFactory().LoadTextDocument(WORDDOCUMENT.GetBaseTemplateFileFullName());
                textDocument.UpdateDocumentProperties(
                        (ViewModelService.SessionInfo as CoreComponent.CoreViewDatas.ObjectifSessionInfo)?.UserName ?? string.Empty,
                        DateTime.UtcNow,
                        updateAccessTime: true);

                using (System.IO.Stream stream = textDocument.GetDocumentAsStream(FileFormat.Word))
                {
                    // The file is written to TemplateContent, not Content as in the document
                    // dialog.
                    ViewModelService.PutLargeData(
                        stream,
                        dialogModel.EntityId,
                        dialogModel.TemplateContent,
                        conversation);
                }
                // Commits the insert and the content together; a failure in either rolls both
                // back.
                ViewModelService.CommitConversation(conversation);
            }
            catch (Exception exception)
            {
                // The error is reported and not rethrown, so a new dialog is still created and
                // shown.
                ErrorProvider.Instance.AddError(exception);
                ViewModelService.RollbackConversation(conversation);
            }

            // Create a new dialog
            DocumentTemplateDialogModel newDialog = ViewModelService.InitViewModel<DocumentTemplateDialogModel>(
                    parent,
                    dialogModel.OwnerEntityId,
                    0);
            // The parent is set explicitly in addition to being passed to InitViewModel.
            newDialog.SetParentViewModel(parent);

            CoreComponent.CoreViewModels.Services.DialogSaveAndNewService.CopyStaticDialogData(dialogModel, newDialog);

            // The window is rebound to the new dialog before the old one is removed from the
            // factory.
            CoreComponent.CoreViewServices.WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, newDialog);
            CoreComponent.CoreViewServices.WpfViewService.PaneService.FocusFirstElement(newDialog);

            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
        }

        /// <summary>
        /// Same background pattern as the document dialog command: IsWorking is cleared after the
        /// task ends, whatever its outcome.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            var task = System.Threading.Tasks.Task.Factory.StartNew(() => Execute(contextViewModel, contextView));
            task.ContinueWith(a =>
            {
                //get exceptions inside inner exceptions
                if (task.IsFaulted && task.Exception != null)
                {
                    foreach (Exception e in task.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(e);
                    }
                }

                //update isWorking after all working threads are finished
                IsWorking = false;
            });
        }
    }
}
