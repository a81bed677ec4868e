/*
 * Deletes a context actor link after a confirmation. The caption and question come from
 * localization, and the built-in English text is used when the localized value starts with "@".
 * The deletion itself targets the link's ContextActorRelationship through ViewModelService, not
 * the link view model. The remaining overrides only forward to DeleteViewCmd.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;


namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(2200)]
    public class ContextActorLinkViewDeleteCommand : DeleteViewCmd<ContextActorLinkViewModel>
    {

        protected override bool GetExecuteAsync(ContextActorLinkViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(ContextActorLinkViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(
           ContextActorLinkViewModel contextViewModel, object contextView)
        {
            var si = LocalizationService.Localize("ContextActorLinkViewDeleteCommand_ConfirmCaption");
            if (si.StartsWith("@"))
            {
                si = "Delete element";
            }
            return si;
        }

        protected override string GetConfirmQuestion(
            ContextActorLinkViewModel contextViewModel, object contextView)
        {
            var question = LocalizationService.Localize("ContextActorLinkViewDeleteCommand_ConfirmQuestion");
            if (question.StartsWith("@"))
            {
                question = "Are you sure you want to delete {0}?";
            }
            // The link's Name fills {0}; for a link named Customer the fallback reads "Are you
            // sure you want to delete Customer?".
            return String.Format(question, contextViewModel.Name);
        }

        public override void Execute(ContextActorLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }


        public override void DeleteViewModel(ContextActorLinkViewModel contextViewModel, bool executeAsync)
        {
            // The relationship object is deleted instead of contextViewModel, and the executeAsync
            // flag is passed on unchanged.
            ViewModelService.DeleteViewModel(contextViewModel.ContextActorRelationship, executeAsync);
        }
    }
}
