/*
 * Provides the confirmation texts for deleting a requirement node's symbol from a use case
 * diagram. Caption and question are looked up under this command's own keys, with English defaults
 * whenever the localized value starts with "@". The question is filled with the name of the node's
 * UseCaseDiagram. GetExecuteAsync, CanExecute and Execute only forward to DeleteViewCmd, which
 * keeps control of the deletion and of whether it runs asynchronously.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(1000)]
    [PopupCommand]
    public class RequirementUseCaseDiagramNodeViewDeleteSymbolCommand : DeleteViewCmd<RequirementUseCaseDiagramNodeViewModel>
    {
        #region Protected

        protected override string GetConfirmCaption(RequirementUseCaseDiagramNodeViewModel contextViewModel, object contextView)
        {
            string confirmationCaption = LocalizationService.Localize("RequirementUseCaseDiagramNodeViewDeleteSymbolCommand_ConfirmCaption");

            if (confirmationCaption.StartsWith("@"))
            {
                confirmationCaption = "Delete element";
            }

            return confirmationCaption;
        }

        protected override string GetConfirmQuestion(RequirementUseCaseDiagramNodeViewModel contextViewModel, object contextView)
        {
            string confirmationQuestion = LocalizationService.Localize("RequirementUseCaseDiagramNodeViewDeleteSymbolCommand_ConfirmQuestion");

            // Only the "@" prefix is checked; any other localized text is used as the format
            // template as is.
            if (confirmationQuestion.StartsWith("@"))
            {
                confirmationQuestion = "Are you sure you want to delete {0}?";
            }

            // The inserted name is the diagram's UseCaseDiagramName, not a requirement name: a
            // diagram named "Ordering" gives "Are you sure you want to delete Ordering?" with the
            // default text.
            return string.Format(confirmationQuestion, contextViewModel.UseCaseDiagram.UseCaseDiagramName);
        }

        protected override bool GetExecuteAsync(RequirementUseCaseDiagramNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        #endregion

        #region Public

        /// <summary>Checks if the command can be executed by using the specified ViewModel of the command context. </summary>
        public override bool CanExecute(RequirementUseCaseDiagramNodeViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        public override void Execute(RequirementUseCaseDiagramNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        #endregion
    }
}
