/*
 * Deletes a variation point through the DeleteViewCmd base and supplies only the confirmation
 * texts. Both texts come from LocalizationService, and built-in English texts are used when the
 * localized value starts with "@".
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;

namespace Ixtevo.Objectif.Components.VariationComponent.VariationViewModels.Commands
{
    [CommandPosition(600)]
    public class VariationPointViewDeleteCommand : DeleteViewCmd<VariationPointViewModel>
    {
        protected override bool GetExecuteAsync(VariationPointViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(VariationPointViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(VariationPointViewModel contextViewModel, object contextView)
        {
            // Localize must return a non-null string here, since StartsWith is called on its
            // result.
            string caption = LocalizationService.Localize("VariationPointViewDeleteCommand_ConfirmCaption");
            if (caption.StartsWith("@"))
            {
                caption = "Delete element";
            }
            return caption;
        }

        protected override string GetConfirmQuestion(VariationPointViewModel contextViewModel, object contextView)
        {
            string confirmQuestion = LocalizationService.Localize("VariationPointViewDeleteCommand_ConfirmQuestion");
            if (confirmQuestion.StartsWith("@"))
            {
                confirmQuestion = "Are you sure you want to delete {0}?";
            }
            // The point's Name fills the {0} slot. For example, a point named Alpha gives "Are you
            // sure you want to delete Alpha?", and a null Name leaves the slot empty.
            return String.Format(confirmQuestion, contextViewModel.Name);
        }

        public override void Execute(VariationPointViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
