/*
 * Asks the user to confirm deleting a class element's description document, and only on a yes
 * calls the base generic execute. The prompt names the element by its name in double quotes when
 * TryGetElementName finds one, and otherwise by its stereotype name. The caption and message fall
 * back to fixed English text when localization gives an empty result or one starting with "@". The
 * service id, operation id and refresh list handed to the base class are fixed, and the refresh
 * list holds only the context view model.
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
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IClass")]
	[CommandRequiredAccessRight(AccessKind.Delete)]
   public class ClassWordGenericCommandsDeleteDescriptionDocumentCommand : GenericExecuteCmd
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

        private string GetStereotypeName(ViewModel viewModel)
        {
            // The deviance entity id takes priority when set; only when it is null is the view
            // model's own entity id used for the stereotype lookup.
            return Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ApplicationService.WorkspaceMenu.GetStereotypeNameFromCache((DevianceContextEntityId ?? viewModel.EntityId).StereoTypeId);
        }

        private string QuotedString(string value)
        {
            // Wraps the value in double quotes, so Customer becomes "Customer".
            return string.Join(string.Empty, "\"", value, "\"");
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            string input;

            // When no name is found the stereotype name is shown unquoted, so the prompt tells a
            // named element from an unnamed one.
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
            // The message key is filled with the name first and then localized a second time; a
            // result that is empty or starts with "@" falls back to the English question.
            string currentMessage = LocalizationService.BuildMessage("WordGenericCommandsDeleteDescriptionDocumentCommand_Confirm_Message", input);
            currentMessage = LocalizationService.Localize(currentMessage);
			if (string.IsNullOrEmpty(currentMessage) || currentMessage.StartsWith("@")) {
				currentMessage = "Do you want to delete the description?";
			}

            // Cancelling the dialog ends the command with no change.
            if (ViewModelService.ViewService.Confirm(currentMessage, captionOfDialog, contextView))
               {
                  base.Execute(contextViewModel, contextView);
               }
        }
    }
}
