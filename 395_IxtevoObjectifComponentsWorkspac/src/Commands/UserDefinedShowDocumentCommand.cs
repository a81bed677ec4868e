/*
 * Generates a document from a template for the current context entity, either locally through
 * Execute or by redirect to a fixed controller action. CanExecute requires a template id and a
 * context entity, the entity's type equal to AvailableForEntityType, and read access to both.
 * Execute starts a read-only conversation and shows a busy cursor. It then runs the
 * GenerateDocument operation against the template-for-stereotype and the context entity, and opens
 * and uploads the result if one comes back. Cursor reset and conversation rollback sit in finally,
 * so they happen even if generation throws. The redirect path sends the same two entity ids, each
 * split into type id, id and version.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
    /// <summary>
    /// A UserDefined command to show a document template.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class UserDefinedShowDocumentCommand :
        ViewModelCommand<ViewModel>,
        IRedirectToActionCommand,
        IUserDefinedViewModelCommand
    {
        /// <summary>
        /// The id of the service, which manages the show document generation.
        /// </summary>
        public const String DynamicDocumentTemplateServiceId = "Ixtevo.Objectif.Components.WordComponent.WordServices.DynamicDocumentTemplateService";

        /// <summary>
        /// The Id of the operation, which manages the show document generation.
        /// </summary>
        public const String GenerateDocumentOperationId = "GenerateDocument";

        /// <inheritdoc />
        public String CommandName => "Show" + DocumentTemplateName + "DocumentTemplateCommand";

        /// <summary>
        /// The document template name.
        /// </summary>
        public String DocumentTemplateName { get; set; }

        /// <summary>
        /// The DocumentTemplateId.
        /// </summary>
        public EntityId DocumentTemplateId { get; set; }

        /// <summary>
        /// The AvailableDocumentTemplateForStereoTypeId.
        /// </summary>
        public EntityId AvailableDocumentTemplateForStereoTypeId { get; set; }

        /// <inheritdoc />
        public override string Name
        {
            // The name is keyed by the template-for-stereotype id; for example, id 7 appends "#7".
            // Unlike ActionParameters, this getter needs AvailableDocumentTemplateForStereoTypeId
            // to be non-null.
            get => base.Name + "#" + AvailableDocumentTemplateForStereoTypeId.Id;
        }

        /// <inheritdoc />
        public String ControllerName => "CachedDocumentTemplateCommandController";

        /// <inheritdoc />
        public String ActionName => "Execute";

        /// <inheritdoc />
        public String DisplayNameFallback => DocumentTemplateName;

        /// <inheritdoc />
        public IDictionary<String, Object> ActionParameters
        {
            // A new dictionary is built on every read. Each EntityId is flattened into plain
            // values, and a null id yields null values under all three keys, never missing keys.
            get => new Dictionary<string, object>
            {
                { "devianceContextEntityIdTypeId", DevianceContextEntityId?.EntityTypeId },
                { "devianceContextEntityIdId", DevianceContextEntityId?.Id },
                { "devianceContextEntityIdVersion", DevianceContextEntityId?.Version },
                { "availableDocumentTemplateForStereoTypeIdTypeId", AvailableDocumentTemplateForStereoTypeId?.EntityTypeId },
                { "availableDocumentTemplateForStereoTypeIdId", AvailableDocumentTemplateForStereoTypeId?.Id },
                { "availableDocumentTemplateForStereoTypeIdVersion", AvailableDocumentTemplateForStereoTypeId?.Version },
            };
        }

        /// <inheritdoc />
        public EntityId DevianceContextEntityId { get; set; }

        /// <inheritdoc />
        public bool IsTopLevelCommandInContextMenu { get; set; }

        /// <inheritdoc />
        public String ContextMenuGroupName { get; set; }

        /// <inheritdoc />
        public long Weight { get; set; }

        /// <inheritdoc />
        public byte[] Icon { get; set; }

        /// <inheritdoc />
        public Object FallbackIcon { get; set; }

        /// <inheritdoc />
        public Dictionary<String, String> Localizations { get; set; }

        /// <inheritdoc />
        public String AvailableForEntityType { get; set; }

        /// <inheritdoc />
        public String AvailableForStereoType { get; set; }

        /// <inheritdoc />
        public IEnumerable<CommandCreatingTypesAttribute> CommandCreatingTypes { get; }

        /// <inheritdoc />
        public String CommandContextId { get; private set; }

        /// <summary>
        /// Creates a new command to Show Documents
        /// </summary>
        /// <param name="availableDocumentTemplateForStereoTypeId">available DocumentTemplateForStereoTypeId.</param>
        /// <param name="documentTemplateId">The DocumentTemplateId.</param>
        public UserDefinedShowDocumentCommand(
            EntityId availableDocumentTemplateForStereoTypeId,
            EntityId documentTemplateId)
        {
            // This id is what Execute and the redirect parameters use to locate the template.
            AvailableDocumentTemplateForStereoTypeId = availableDocumentTemplateForStereoTypeId;
            // CanExecute and CommandContextId use the template id, not the template-for-stereotype
            // id.
            DocumentTemplateId = documentTemplateId;
            // Only a default; the setter allows a different group.
            ContextMenuGroupName = "ManipulativeCommands";
            // A null template id leaves CommandContextId null rather than throwing.
            CommandContextId = documentTemplateId?.ContextId.ToString();
            CommandCreatingTypes = new List<CommandCreatingTypesAttribute>();
        }

        /// <summary>
        /// Checks if all criteria are fulfilled to show a Document.
        /// </summary>
        /// <param name="contextViewModel">The viewmodel which triggered this command. </param>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Without a template id the command is never offered.
            if (DocumentTemplateId == null)
            {
                return false;
            }

            // Checked before the type comparison, so the member accesses below never see a null
            // context entity.
            if (DevianceContextEntityId == null)
            {
                return false;
            }

            // Uses C#'s ordinal, case-sensitive string comparison, so the entity type id must
            // equal AvailableForEntityType exactly.
            if (DevianceContextEntityId.EntityTypeId != AvailableForEntityType)
            {
                return false;
            }

            // The user needs read access to the entity the document is generated for.
            if (!DevianceContextEntityId.HasReadAccessKind())
            {
                return false;
            }

            // The user also needs read access to the template.
            if (!DocumentTemplateId.HasReadAccessKind())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Opens a Document
        /// </summary>
        /// <param name="contextViewModel">The viewmodel from which this command was triggered. </param>
        /// <param name="contextView">>The visual (control), from which this command was triggered, if any.</param>
        public override void Execute(ViewModel contextViewModel, Object contextView)
        {
            // Created before the try so finally can always reach it; the conversation is ended by
            // rollback, never committed, after both success and failure.
            ConversationData iGeneratedDocumentParentConversation = ViewModelService.StartConversation(ConversationMode.ReadOnly);

            try
            {
                // A busy cursor covers generation and opening, and finally resets it.
                ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.Busy, null);

                // The template-for-stereotype context goes in the first view-model position of the
                // operation.
                EntityContextViewModel availableDocumentTemplateForStereoTypeViewModel = new EntityContextViewModel();
                availableDocumentTemplateForStereoTypeViewModel.Init(AvailableDocumentTemplateForStereoTypeId, null);

                // The context entity goes in the second position, the reverse of the order used by
                // the AI assistant command.
                EntityContextViewModel deviantContextEntityViewModel = new EntityContextViewModel();
                deviantContextEntityViewModel.Init(DevianceContextEntityId, null);

                // The conversation is passed along. The `as` cast turns null, or any result that
                // does not implement IGeneratedDynamicDocument, into null.
                IGeneratedDynamicDocument generatedDynamicDocument = ViewModelService.ExecuteOperation(
                    DynamicDocumentTemplateServiceId,
                    GenerateDocumentOperationId,
                    availableDocumentTemplateForStereoTypeViewModel,
                    deviantContextEntityViewModel,
                    new List<ViewModel>(),
                    false,
                    iGeneratedDocumentParentConversation) as IGeneratedDynamicDocument;

                // When the operation yields no usable document, nothing is opened and the finally
                // block still runs.
                if (generatedDynamicDocument != null)
                {
                    // Receives the same conversation, which is still open here because rollback
                    // happens only afterwards in finally.
                    generatedDynamicDocument.OpenDocumentAndUpload(iGeneratedDocumentParentConversation);
                }
            }
            finally
            {
                // The cursor is reset before the rollback, and both run even when generation or
                // opening throws.
                ViewModelService.CursorService.ResetOverrideCursor();
                ViewModelService.RollbackConversation(iGeneratedDocumentParentConversation);
            }
        }

        /// <inheritdoc />
        public void SetContextViewModelInstanceId(ViewModel contextModel)
        {
            // do nothing.
        }
    }
}
