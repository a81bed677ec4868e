/*
 * Asks for confirmation, then deletes a package element's description document by calling the base
 * generic execute. The prompt shows the element name in double quotes when TryGetElementName finds
 * one, and otherwise the stereotype name. Localized caption and message fall back to fixed English
 * text when they come back empty or start with "@". The base class gets a fixed service id, the
 * delete operation id and a refresh list containing just the context view model.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.WordComponent.WordViewModels.Commands
{
	[CommandPosition(300)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
	[CommandRequiredAccessRight(AccessKind.Delete)]
   public class PackageWordGenericCommandsDeleteDescriptionDocumentCommand : GenericExecuteCmd
    {
        #region Implement GenericWorkingSetCmd

        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.WordComponent.WordServices.DocumentationService"; }
        }

        protected override string OperationId
        {
            get { return "DeleteElementDescriptionDocument"; }
        }

        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }
        
        #endregion

        private string QuotedString(string value)
        {
            // Surrounds the value with double quotes, for example Orders becomes "Orders".
            return string.Join(string.Empty, "\"", value, "\"");
        }

        private string GetStereotypeName(ViewModel viewModel)
        {
            // The stereotype id comes from DevianceContextEntityId when it is set, else from the
            // view model's entity id.
            return Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ApplicationService.WorkspaceMenu.GetStereotypeNameFromCache((DevianceContextEntityId ?? viewModel.EntityId).StereoTypeId);
        }
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            string input;

            // Without a readable name the unquoted stereotype name stands in for it.
            if (!contextViewModel.TryGetElementName(DevianceContextEntityId, out input))
            {
                input = GetStereotypeName(contextViewModel);
            }
            else
            {
                input = QuotedString(input); 
            }

            string captionOfDialog = LocalizationService.Localize("WordGenericCommandsDeleteDescriptionDocumentCommand_Confirm_Caption");
			if (string.IsNullOrEmpty(captionOfDialog) || captionOfDialog.StartsWith("@")) {
				captionOfDialog = "Delete description document";
			}
            // The message is built with the name and then localized once more; an empty or
            // "@"-prefixed result becomes the English question.
            string currentMessage = LocalizationService.BuildMessage("WordGenericCommandsDeleteDescriptionDocumentCommand_Confirm_Message", input);
            currentMessage = LocalizationService.Localize(currentMessage);
			if (string.IsNullOrEmpty(currentMessage) || currentMessage.StartsWith("@")) {
				currentMessage = "Do you want to delete the description?";
			}

            // The delete runs only after the user confirms.
            if (ViewModelService.ViewService.Confirm(currentMessage, captionOfDialog, contextView))
               {
                  base.Execute(contextViewModel, contextView);
               }
        }
    }
}
