/*
 * Supplies the client-side commands that generate documents from dynamic document templates for
 * selected elements. GetDynamicCommands filters the given entity ids through IsValidContext, sends
 * one GetAvailableDynamicDocumentTemplates operation for the ids that pass, and turns every
 * returned element/template pair into a DynamicViewModelCommand. Executing such a command calls
 * ShowDocument, which opens a read-write conversation, runs the GenerateDocument operation and
 * hands the resulting view model to OpenDocumentAndUpload, then resets the cursor and rolls the
 * conversation back. Command ids have the form "templateId|stereotypeName"; InitDynamicCommand and
 * ConstructCommandId build them and GetDynamicDocumentTemplateIdFromCommandId parses them back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WordComponent.WordViewModels.Extensions
{
    /// <summary>
    ///     The command extension to generate a dynamic document for a context.
    /// </summary>
    public class GenerateDynamicDocumentCommandExtension : IGenericDynamicGenerateDocumentConfigurableCommand
    {
        /// <summary>
        /// Server-side service addressed by both operations below: the template lookup in
        /// InternallyGetDynamicCommands and the generation in GenerateDocument.
        /// </summary>
        private const string DynamicDocumentTemplateServiceId = "Ixtevo.Objectif.Components.WordComponent.WordServices.DynamicDocumentTemplateService";
        private const string GetAvailableDocumentTemplatesOperationId = "GetAvailableDynamicDocumentTemplates";
        private const string GenerateDocumentOperationId = "GenerateDocument";
        /// <summary>
        /// Returned by GetCommandLocalizationString when the localization service yields a null or
        /// blank text for the chosen key.
        /// </summary>
        private const string LocalizedStringFallback = "Document Template Command";
        /// <summary>
        /// Entity type a template id must carry before GetDynamicDocumentTemplateCommand builds a
        /// command for it.
        /// </summary>
        private const string DocumentTemplateEntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentTemplate";

        /// <inheritdoc />
        public CommandExtensionKind CommandExtensionKind => CommandExtensionKind.NoNewGroup;

        /// <inheritdoc />
        public int CommandPosition => 1;

        /// <inheritdoc />
        public string ContextMenuGroupKey => string.Empty;

        /// <inheritdoc />
        public virtual AccessKind ContextRequiredAccessKind => AccessKind.Read | AccessKind.Write;

        /// <inheritdoc />
        public bool CreateSubMenu => false;

        /// <inheritdoc />
        public string EntityType => "*";

        /// <inheritdoc />
        public DynamicViewModelCommandExecutionContext ExecutionContext => DynamicViewModelCommandExecutionContext.Client;

        /// <inheritdoc />
        public string GroupName => string.Empty;

        /// <inheritdoc />
        public bool LoadSubItemsLazy => false;

        /// <inheritdoc />
        public string Name => GetType().FullName;

        /// <inheritdoc />
        public string NoLazySubItemsMessage => string.Empty;

        /// <inheritdoc />
        public virtual bool RequiresEqualityAccessKindCheck => false;

        /// <inheritdoc />
        public virtual bool ShowInContextMenu => false;

        /// <inheritdoc />
        public virtual bool ShowInExtendedContextMenuOnly => false;

        /// <inheritdoc />
        public string SubMenuName => LocalizationService.Localize("DynamicMenuHeader_GenerateDynamicDocuments_SubmenuName");

        /// <inheritdoc />
        public bool SupportSharedContextMenuGroup => false;

        /// <inheritdoc />
        public long Weight => 1L;

        /// <summary>
        /// Reverses the "Id|stereotype" id format built by InitDynamicCommand and
        /// ConstructCommandId. For example, "42|Letter" splits into two parts and returns "42",
        /// while "42" alone or "42|A|B" does not give exactly two parts and returns an empty
        /// string.
        /// </summary>
        public string GetDynamicDocumentTemplateIdFromCommandId(string commandId)
        {
            // Null and empty ids return an empty string before Split is reached, so Split never
            // sees a null.
            if (string.IsNullOrEmpty(commandId))
            {
                return string.Empty;
            }

            var split = commandId.Split('|');

            // A stereotype name that itself contains '|' produces more than two parts and falls
            // into this branch.
            if (split.Length != 2)
            {
                return string.Empty;
            }

            return split[0];
        }

        /// <inheritdoc />
        public string DevianceSubMenuName { get; }

        /// <inheritdoc />
        public string GetSubMenuIconName() => string.Empty;
        
        /// <inheritdoc />
        public string GetSubMenuName(ViewModel contextViewModel, EntityId devianceEntityId) => string.Empty;

        /// <inheritdoc />
        public virtual IList<string> GetBlacklistedEntityTypes() => Array.Empty<string>();

        /// <inheritdoc />
        public virtual IList<string> GetContextViewModelTypes() => Array.Empty<string>();

        /// <inheritdoc />
        public IEnumerable<DynamicViewModelCommand> GetDynamicCommands(ViewModel contextViewModel, IEnumerable<EntityId> devianceEntityIds)
        {
            // Each id is checked on its own, so one invalid id does not drop the others; only the
            // remaining ids are sent to the server, and the query runs once for all of them.
            var validEntityIds = devianceEntityIds.Where(dei => IsValidContext(contextViewModel, dei)).ToList(); ;

            // With no valid ids the server operation is skipped entirely and an empty list is
            // returned.
            if (validEntityIds.Count == 0)
            {
                IEnumerable<DynamicViewModelCommand> result = new List<DynamicViewModelCommand>();
                return result;
            }

            return InternallyGetDynamicCommands(contextViewModel, validEntityIds);
        }

        /// <inheritdoc />
        public IEnumerable<DynamicViewModelCommand> GetDynamicCommands(ViewModel contextViewModel, EntityId devianceEntityId)
        {
            // Single-id variant: it wraps the id in a one-element list so it uses the same server
            // query and command building as the list overload.
            if (IsValidContext(contextViewModel, devianceEntityId))
            {
                return InternallyGetDynamicCommands(contextViewModel, new List<EntityId> { devianceEntityId });
            }

            return Enumerable.Empty<DynamicViewModelCommand>();
        }

        /// <inheritdoc />
        public bool IsValidContext(ViewModel contextViewModel, EntityId devianceEntityId)
        {
            // The null check on the view model comes first; ShowDynamicCommands itself only checks
            // the entity id.
            return contextViewModel != null && ShowDynamicCommands(contextViewModel, devianceEntityId);
        }

        /// <inheritdoc />
        public bool ShowDynamicCommands(ViewModel contextViewModel, EntityId devianceEntityId)
        {
            // Checks run from cheapest to most specific, and the first one that fails returns
            // false.
            if (devianceEntityId == null)
            {
                return false;
            }

            if (!CommandsAndHandlersAndExtensionsService
                    .IsEntityInCurrentSessionContext(devianceEntityId))
            {
                return false;
            }

            // The element must belong to the workspace's active context. If no context is active,
            // the null-conditional chain yields null, and the check then passes only when the
            // element's ContextId is null too.
            var contextId = WorkspaceService.GetActiveContext()?.EntityId?.ContextId;
            if (contextId != devianceEntityId.ContextId)
            {
                return false;
            }

            // Uses ContextRequiredAccessKind (Read and Write by default) and
            // RequiresEqualityAccessKindCheck (false by default); derived classes can override
            // either one.
            return devianceEntityId.HasAccessKind(ContextRequiredAccessKind, RequiresEqualityAccessKindCheck);
        }

        /// <summary>
        /// Produces one command per element and template pair. For example, two elements with three
        /// and one available templates give four commands, ordered by element and then by template.
        /// </summary>
        protected virtual IEnumerable<DynamicViewModelCommand> BuildDynamicCommands(ViewModel contextViewModel,
            IList<ElementWithDynamicDocumentTemplatesViewModel> elementsWithDocumentTemplates)
        {
            IList<DynamicViewModelCommand> commands = new List<DynamicViewModelCommand>();

            foreach (var elementWithDocumentTemplates in elementsWithDocumentTemplates)
            {
                var devianceEntityId = elementWithDocumentTemplates.EntityId;
                foreach (var availableDynamicDocumentTemplateViewModel in elementWithDocumentTemplates
                             .AvailableDynamicDocumentTemplates)
                {
                    var documentTemplateId = availableDynamicDocumentTemplateViewModel.DocumentTemplateId;
                    var documentTemplateName = availableDynamicDocumentTemplateViewModel.DocumentTemplateName;
                    var stereotypeName = availableDynamicDocumentTemplateViewModel.StereoTypeName;

                    var dynamicViewModelCommand = InitDynamicCommand(contextViewModel,
                        devianceEntityId,
                        documentTemplateId,
                        documentTemplateName,
                        stereotypeName);
                    commands.Add(dynamicViewModelCommand);
                }
            }

            return commands;
        }

        /// <summary>
        /// The command id is the template's Id joined to the stereotype name with '|'. The lambda
        /// captures the context, element and template, so executing the command generates exactly
        /// that document. The command receives an empty group name and this extension as its owner.
        /// </summary>
        private DynamicViewModelCommand InitDynamicCommand(ViewModel contextViewModel, EntityId devianceEntityId, EntityId documentTemplateId, string documentTemplateName, string documentTemplateStereoTypeName)
        {
            var groupName = string.Empty;
            return new DynamicViewModelCommand(
                documentTemplateId.Id + "|" + documentTemplateStereoTypeName,
                documentTemplateName,
                (_, _) =>
                {
                    ShowDocument(contextViewModel, devianceEntityId, documentTemplateId, documentTemplateStereoTypeName);
                },
                groupName,
                devianceEntityId,
                documentTemplateStereoTypeName,
                this);
        }

        /// <summary>
        /// The finally block runs whether generation returns, fails to produce a
        /// GeneratedDynamicDocumentViewModel, or throws. It resets the wait cursor that
        /// GenerateDocument switched on, and it rolls back the conversation once
        /// OpenDocumentAndUpload has returned.
        /// </summary>
        private void ShowDocument(ViewModel contextViewModel, EntityId devianceEntityId, EntityId documentTemplateId, string contextStereoTpeName)
        {
            ConversationData conversation = ViewModelService.StartConversation(ConversationMode.ReadWrite);
            try
            {
                // run dynamic document generation operation service
                // The document generation operation should return a view model that contains the file content(byte[]) after the operation call.
                // This view model is based on the basic DocumentViewModel
                var viewModelDocumentComposingInfo = GenerateDocument(contextViewModel,
                                                                      devianceEntityId,
                                                                      documentTemplateId,
                                                                      contextStereoTpeName,
                                                                      conversation) as GeneratedDynamicDocumentViewModel;

                // The operation result is cast with "as", so a null result or any other view model
                // type ends here without opening a document.
                if (viewModelDocumentComposingInfo == null)
                {
                    return;
                }

                //open file and upload the file instantly when closed (silent upload)
                viewModelDocumentComposingInfo.OpenDocumentAndUpload(conversation);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
                ViewModelService.RollbackConversation(conversation);
            }
        }

        /// <summary>
        /// Switches the cursor to waiting and does not reset it; ShowDocument resets it in its
        /// finally block, so any other caller must do the same. The request carries the template id
        /// and stereotype and is initialised with the element id before it is sent in the caller's
        /// conversation.
        /// </summary>
        public ViewModel GenerateDocument(ViewModel contextViewModel,
                                          EntityId           devianceEntityId,
                                          EntityId           documentTemplateId,
                                          string             contextStereoTpeName,
                                          ConversationData   conversation)
        {
            // Start waiting cursor before requesting
            ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.Wait);
            var request = new DynamicDocumentTemplateRequestViewModel
            {
                ContextDocumentTemplateId = documentTemplateId,
                ContextStereoTypeName     = contextStereoTpeName
            };
            request.Init(devianceEntityId);

            // The empty view model list and false are passed as fixed arguments to the operation
            // call.
            var compositionInfo = ViewModelService.ExecuteOperation(
                DynamicDocumentTemplateServiceId,
                GenerateDocumentOperationId,
                contextViewModel,
                request,
                new List<ViewModel>(),
                false,
                conversation);
            return compositionInfo;
        }


        /// <summary>
        /// Wraps each element id in a QueryCurrentElementStateViewModel so all elements are
        /// answered by one server call.
        /// </summary>
        private IEnumerable<DynamicViewModelCommand> InternallyGetDynamicCommands(ViewModel contextViewModel, IList<EntityId> devianceEntityIds)
        {
            var arguments = new List<QueryCurrentElementStateViewModel>();
            foreach (var entityId in devianceEntityIds)
            {
                var queryCurrentElementStateViewModel = new QueryCurrentElementStateViewModel();
                queryCurrentElementStateViewModel.Init(entityId);
                arguments.Add(queryCurrentElementStateViewModel);
            }

            var result = ViewModelService.ExecuteOperation(
                DynamicDocumentTemplateServiceId,
                GetAvailableDocumentTemplatesOperationId,
                contextViewModel,
                arguments) as ElementsWithDynamicDocumentTemplatesViewModel;

            // A null result, or a result of an unexpected type, yields no commands instead of
            // throwing.
            if (result == null)
            {
                return Enumerable.Empty<DynamicViewModelCommand>();
            }

            // Elements without any available template are dropped, so BuildDynamicCommands only
            // receives elements that produce at least one command.
            var withAvailableDynamicTemplates =
                result.ElementsWithDocumentTemplates.Where(aa => aa.AvailableDynamicDocumentTemplates.Count > 0)
                    .ToList();

            if (withAvailableDynamicTemplates.Count == 0)
            {
                return Enumerable.Empty<DynamicViewModelCommand>();
            }

            return BuildDynamicCommands(contextViewModel, withAvailableDynamicTemplates);
        }

        /// <summary>
        /// Builds a single command directly from a known template, outside the server lookup. It
        /// returns null when the context is invalid, when the template id is null or not of the
        /// DocumentTemplate entity type (the null-conditional makes a null id fail the comparison),
        /// or when the stereotype is blank.
        /// </summary>
        public DynamicViewModelCommand GetDynamicDocumentTemplateCommand(ViewModel contextViewModel, EntityId devianceEntityId, EntityId documentTemplateEntityId,
            string stereoTypeNameOfDynamicDocumentTemplate, string documentTemplateName = null)
        {
            if (!IsValidContext(contextViewModel, devianceEntityId))
            {
                return null;
            }

            if (documentTemplateEntityId?.EntityTypeId != DocumentTemplateEntityTypeId)
            {
                return null;
            }

            if (string.IsNullOrWhiteSpace(stereoTypeNameOfDynamicDocumentTemplate))
            {
                return null;
            }

            // A null or whitespace name becomes an empty string, so the command is never built
            // with a null display name.
            documentTemplateName = string.IsNullOrWhiteSpace(documentTemplateName) ? string.Empty : documentTemplateName;

            return InitDynamicCommand(contextViewModel, devianceEntityId, documentTemplateEntityId, documentTemplateName, stereoTypeNameOfDynamicDocumentTemplate);
        }

        /// <summary>
        /// Produces the same "Id|stereotype" format as InitDynamicCommand, so the results can be
        /// compared with existing command ids.
        /// </summary>
        public string ConstructCommandId(EntityId dynamicDocumentTemplateId, string stereoTypeNameOfDynamicDocumentTemplate)
        {
            return dynamicDocumentTemplateId.Id + "|" + stereoTypeNameOfDynamicDocumentTemplate;
        }

        /// <summary>
        /// Picks a message key according to which parts are present. For example, Name "Offer" and
        /// stereotype "Letter" give
        /// "_MESSAGE_|DynamicDocumentTemplate_TopicCmd_Localization|Offer|Letter"; "Offer" with a
        /// blank stereotype uses the NoStereotypeName key with the name only; a blank name uses the
        /// NoName key with the stereotype; when both are blank the plain key below is used.
        /// </summary>
        public string GetCommandLocalizationString(DynamicViewModelCommand commandToLocalize)
        {
            if (commandToLocalize == null)
            {
                return string.Empty;
            }

            var hasName = !string.IsNullOrWhiteSpace(commandToLocalize.Name);
            var hasStereoType = !string.IsNullOrWhiteSpace(commandToLocalize.StereoTypeHierarchy);
            
            // Default values for the localization-fallback
            string localizationString = "DynamicDocumentTemplate_TopicCmd_LocalizationFallback_NoName_NoStereotypeName"; 

            if (hasName)
            {
                if (hasStereoType)
                {
                    localizationString = "_MESSAGE_|DynamicDocumentTemplate_TopicCmd_Localization|" + commandToLocalize.Name + "|" +
                                         commandToLocalize.StereoTypeHierarchy;
                }
                else if (!hasStereoType)
                {
                    localizationString = "_MESSAGE_|DynamicDocumentTemplate_TopicCmd_LocalizationFallback_NoStereotypeName|" +
                                         commandToLocalize.Name;
                }
            }
            else if (hasStereoType)
            {
                localizationString = "_MESSAGE_|DynamicDocumentTemplate_TopicCmd_LocalizationFallback_NoName|" +
                                     commandToLocalize.StereoTypeHierarchy;
            }

            // Any null or whitespace localization result falls through to the constant English
            // fallback text.
            var localizedCommandName = LocalizationService.Localize(localizationString);
            if (!string.IsNullOrWhiteSpace(localizedCommandName))
            {
                return localizedCommandName;
            }

            return LocalizedStringFallback;
        }
    }
}
