/*
 * Offers a configured AI assistant as a read-level context command that opens the assistant in a
 * document pane. CanExecute requires an assistant id, a deviance context entity whose type equals
 * AvailableForEntityType, and read access to both ids. QueryViewModelToProceed wraps the context
 * entity and the assistant id in entity context view models. It then runs the QueryAssistant
 * operation, addressed by a service id string, with the context entity first and the assistant in
 * the parameter list. ShowView opens the returned view model in the document content host and
 * skips a null result.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
    /// <summary>
    /// A user defined command to show a configurable ai assistant.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class UserDefinedShowAiAssistantCommand :
        ProceedToNextViewCmd<ViewModel, ViewModel>,
        IUserDefinedProceedToNextViewCommand
    {
        /// <summary>
        /// Service and operation are picked by these strings in ViewModelService.ExecuteOperation,
        /// so they must match the ids the operation is registered under.
        /// </summary>
        private const string ServiceId = "Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.ConfigurableAiAssistantService";
        private const string OperationId = "QueryAssistant";

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="configurableAiAssistantCommandId">The config command id.</param>
        /// <param name="configurableAiAssistantId">The parent config assistant id.</param>
        public UserDefinedShowAiAssistantCommand(EntityId configurableAiAssistantCommandId, EntityId configurableAiAssistantId)
        {
            // The command id feeds Name, while the parent assistant id drives CanExecute, the
            // query and CommandContextId.
            ConfigurableAiAssistantCommandId = configurableAiAssistantCommandId;
            ConfigurableAiAssistantId = configurableAiAssistantId;
            // Only a default; the public setter lets callers move the command to another group.
            ContextMenuGroupName = "ManipulativeCommands";
            // The null-conditional leaves CommandContextId null when no assistant id is given.
            CommandContextId = configurableAiAssistantId?.ContextId.ToString();
            CommandCreatingTypes = new List<CommandCreatingTypesAttribute>();
        }

        /// <inheritdoc />
        public String AvailableForEntityType { get; set; }

        /// <inheritdoc />
        public String AvailableForStereoType { get; set; }

        /// <inheritdoc />
        public String CommandContextId { get; private set; }

        /// <inheritdoc />
        public IEnumerable<CommandCreatingTypesAttribute> CommandCreatingTypes { get; }

        /// <inheritdoc />
        public String CommandName { get; set; }

        /// <inheritdoc />
        public EntityId ConfigurableAiAssistantCommandId { get; set; }

        /// <inheritdoc />
        public EntityId ConfigurableAiAssistantId { get; set; }

        /// <inheritdoc />
        public String ConfigurableAiAssistantName { get; set; }

        /// <inheritdoc />
        public String ContextMenuGroupName { get; set; }

        /// <inheritdoc />
        public EntityId DevianceContextEntityId { get; set; }

        /// <inheritdoc />
        public String DisplayNameFallback => CommandName;

        /// <inheritdoc />
        public Object FallbackIcon { get; set; }

        /// <inheritdoc />
        public byte[] Icon { get; set; }

        /// <inheritdoc />
        public bool IsTopLevelCommandInContextMenu { get; set; }

        /// <inheritdoc />
        public Dictionary<String, String> Localizations { get; set; }

        /// <inheritdoc />
        public override string Name
        {
            // Unlike the pattern command, the stereotype is not part of the name, so only the
            // assistant command id tells instances apart; that id must be non-null here.
            get => base.Name + "#" + ConfigurableAiAssistantCommandId.Id;
        }

        /// <inheritdoc />
        public long Weight { get; set; }

        void IUserDefinedProceedToNextViewCommand.ShowView(ViewModel viewModelToShow)
        {
            ShowView(viewModelToShow);
        }

        /// <inheritdoc />
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Checked first because the read-access check below dereferences this id.
            if (ConfigurableAiAssistantId == null)
            {
                return false;
            }

            // A null DevianceContextEntityId yields null on the left, which fails as long as
            // AvailableForEntityType is non-null; otherwise the type ids must match exactly.
            if (DevianceContextEntityId?.EntityTypeId != AvailableForEntityType)
            {
                return false;
            }

            // The user needs read access to the entity the assistant will work on.
            if (!DevianceContextEntityId.HasReadAccessKind())
            {
                return false;
            }

            // The user also needs read access to the assistant configuration itself.
            if (!ConfigurableAiAssistantId.HasReadAccessKind())
            {
                return false;
            }

            return true;
        }

        /// <inheritdoc />
        public override ViewModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            // The assistant id is wrapped as a view model so it can travel in the operation's
            // parameter list.
            EntityContextViewModel aiAssistantContextVm = new EntityContextViewModel();
            aiAssistantContextVm.Init(ConfigurableAiAssistantId, null);

            // The context entity is wrapped the same way and goes in the first view-model
            // position.
            EntityContextViewModel deviatedContextEntityVm = new EntityContextViewModel();
            deviatedContextEntityVm.Init(DevianceContextEntityId, null);
            
            // The assistant context is the sole entry of the first list and the second list is
            // empty; the result is returned unchanged.
            var aiAssistantVm = ViewModelService.ExecuteOperation(
                ServiceId,
                OperationId,
                deviatedContextEntityVm,
                new List<ViewModel>()
                {
                    aiAssistantContextVm
                },
                new List<ViewModel>(),
                false);

            return aiAssistantVm;
        }

        /// <inheritdoc />
        protected override void ShowView(ViewModel viewModelToShow)
        {
            // The operation's result may be null, and in that case nothing is opened.
            if (viewModelToShow == null)
            {
                return;
            }

            // Opens as a document pane rather than a dialog, unlike the pattern command.
            WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow);
        }
    }
}
