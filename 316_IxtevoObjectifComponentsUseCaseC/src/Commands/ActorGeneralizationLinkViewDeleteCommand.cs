/*
 * Confirms and carries out deletion of an actor generalization link by deleting the link's
 * ActorGeneralization object rather than the link view. The caption and question are looked up in
 * LocalizationService under this command's keys. A localized value starting with "@" is swapped
 * for built-in English text. The question gets the generalization's name inserted. CanExecute and
 * Execute only forward to DeleteViewCmd, so the base class decides when the texts are requested
 * and when DeleteViewModel runs.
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
    public class ActorGeneralizationLinkViewDeleteCommand : DeleteViewCmd<ActorGeneralizationLinkViewModel>
    {
        #region Protected

        protected override string GetConfirmCaption(ActorGeneralizationLinkViewModel contextViewModel, object contextView)
        {
            string confirmationCaption = LocalizationService.Localize("ActorGeneralizationLinkViewDeleteCommand_ConfirmCaption");

            // Only the "@" prefix is tested; any other localized text is returned exactly as
            // found.
            if (confirmationCaption.StartsWith("@"))
            {
                confirmationCaption = "Delete element";
            }

            return confirmationCaption;
        }

        protected override string GetConfirmQuestion(ActorGeneralizationLinkViewModel contextViewModel, object contextView)
        {
            string confirmationQuestion = LocalizationService.Localize("ActorGeneralizationLinkViewDeleteCommand_ConfirmQuestion");

            if (confirmationQuestion.StartsWith("@"))
            {
                confirmationQuestion = "Are you sure you want to delete {0}?";
            }

            // The name fills {0}: with the default template and a generalization named "Manager"
            // this gives "Are you sure you want to delete Manager?". string.Format throws
            // FormatException if a localized template refers to {1} or higher.
            return string.Format(confirmationQuestion, contextViewModel.ActorGeneralization.Name);
        }

        #endregion

        #region Public

        /// <summary>Checks if the command can be executed by using the specified ViewModel of the command context. </summary>
        public override bool CanExecute(ActorGeneralizationLinkViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        public override void Execute(ActorGeneralizationLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override void DeleteViewModel(ActorGeneralizationLinkViewModel contextViewModel, bool executeAsync)
        {
            // The object passed is the ActorGeneralization behind the link, not the link view
            // model itself, and null goes in as the last argument.
            ViewModelService.DeleteViewModel(contextViewModel.ActorGeneralization, executeAsync, null);
        }

        #endregion
    }
}
