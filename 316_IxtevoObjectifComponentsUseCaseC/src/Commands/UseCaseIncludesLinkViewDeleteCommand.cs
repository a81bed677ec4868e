/*
 * Confirms and carries out deletion of a use case includes link by deleting its
 * IncludesRelationship object rather than the link view. The caption and question come from
 * LocalizationService under this command's keys. English defaults replace any value starting with
 * "@". The question names the relationship. CanExecute and Execute only forward to DeleteViewCmd,
 * which decides when the texts are requested and when DeleteViewModel runs.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(2000)]
    public class UseCaseIncludesLinkViewDeleteCommand : DeleteViewCmd<UseCaseIncludesLinkViewModel>
    {
        #region Protected

        protected override string GetConfirmCaption(UseCaseIncludesLinkViewModel contextViewModel, object contextView)
        {
            string confirmationCaption = LocalizationService.Localize("UseCaseIncludesLinkViewDeleteCommand_ConfirmCaption");

            if (confirmationCaption.StartsWith("@"))
            {
                confirmationCaption = "Delete element";
            }

            return confirmationCaption;
        }

        protected override string GetConfirmQuestion(UseCaseIncludesLinkViewModel contextViewModel, object contextView)
        {
            string confirmationQuestion = LocalizationService.Localize("UseCaseIncludesLinkViewDeleteCommand_ConfirmQuestion");

            // Any localized text without the "@" prefix is used as the format template unchanged.
            if (confirmationQuestion.StartsWith("@"))
            {
                confirmationQuestion = "Are you sure you want to delete {0}?";
            }

            // With the default text, a relationship named "Log in" gives "Are you sure you want to
            // delete Log in?"; a localized template referring to {1} or higher makes string.Format
            // throw FormatException.
            return string.Format(confirmationQuestion, contextViewModel.IncludesRelationship.Name);
        }

        #endregion

        #region Public

        /// <summary>Checks if the command can be executed by using the specified ViewModel of the command context. </summary>
        public override bool CanExecute(UseCaseIncludesLinkViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        public override void Execute(UseCaseIncludesLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override void DeleteViewModel(UseCaseIncludesLinkViewModel contextViewModel, bool executeAsync)
        {
            // The IncludesRelationship is what gets deleted, not the link view model, with null
            // passed as the last argument.
            ViewModelService.DeleteViewModel(contextViewModel.IncludesRelationship, executeAsync, null);
        }

        #endregion
    }
}
