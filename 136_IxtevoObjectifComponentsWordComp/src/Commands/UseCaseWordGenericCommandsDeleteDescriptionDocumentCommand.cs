using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.WordComponent.WordViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.WordComponent.WordViewModels.Commands
{
    [CommandPosition(300)]
    [GenericeCommandForEntityType(@"Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    /// <summary>
    /// Command that deletes the description document of a use case.
    /// </summary>
    public class UseCaseWordGenericCommandsDeleteDescriptionDocumentCommand : GenericExecuteCmd
    {
        /// <summary>
        /// The Model Service.
        /// </summary>
        protected override string ModelServiceId
        {
            // Execution is delegated to this service operation by the base command after
            // confirmation.
            get
            {
                return @"Ixtevo.Objectif.Components.WordComponent.WordServices.DocumentationService";
            }
        }

        /// <summary>
        /// The Service Operation.
        /// </summary>
        protected override string OperationId
        {
            get
            {
                return @"DeleteElementDescriptionDocument";
            }
        }

        /// <summary>
        /// Gets a list of View Models that should be refreshed after service execution.
        /// </summary>
        /// <param name="contextViewModel">The ViewModel for whichthe method is called.</param>
        /// <returns>The List.</returns>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            // Only the context view model is refreshed after the delete.
            return new List<ViewModel>() { contextViewModel };
        }

        /// <summary>
        /// Gets the stereotype name of a view model.
        /// </summary>
        /// <param name="viewModel">The view model for which the name is needed.</param>
        /// <returns>The name.</returns>
        private string GetStereotypeName(ViewModel viewModel)
        {
            // The deviating context entity takes precedence over the view model's own entity when
            // choosing the stereotype.
            return ApplicationService.WorkspaceMenu.GetStereotypeNameFromCache(
                (DevianceContextEntityId ?? viewModel.EntityId).StereoTypeId);
        }

        private string QuotedString(string value)
        {
            return string.Join(string.Empty, new string[]{"\"", value, "\""});
        }

        /// <summary>
        /// Executes the command for the command context.
        /// </summary>
        /// <param name="contextViewModel">The ViewModel that the command refers to. Can be Null.</param>
        /// <param name="contextView">The View from which the command was activated</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            string elementName;

            // A known element name is shown in quotes; otherwise the stereotype name identifies
            // the element in the prompt.
            if (contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName))
            {
                elementName = QuotedString(elementName); 
            }
            else
            {
                elementName = GetStereotypeName(contextViewModel);
            }

            var caption = LocalizationService.Localize("WordGenericCommandsDeleteDescriptionDocumentCommand_Confirm_Caption");

            // A missing resource or an unresolved key starting with "@" falls back to the built-in
            // English caption.
            if (string.IsNullOrEmpty(caption) || caption.StartsWith("@"))
            {
                caption = "Delete description document";
            }

            var message = LocalizationService.BuildMessage("WordGenericCommandsDeleteDescriptionDocumentCommand_Confirm_Message", elementName);

            // The built message is localized once more, and the same fallback applies if the
            // result is empty or unresolved.
            message = LocalizationService.Localize(message);

            if (string.IsNullOrEmpty(message) || message.StartsWith("@"))
            {
                message = "Do you want to delete the description?";
            }

            // The delete only runs when the user confirms; cancelling leaves the document
            // untouched.
            if (ViewModelService.ViewService.Confirm(message, caption, contextView))
            {
                base.Execute(contextViewModel, contextView);
            }
        }

    }
}
