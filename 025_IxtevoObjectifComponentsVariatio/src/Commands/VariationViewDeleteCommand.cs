/*
 * Deletes a variation through the DeleteViewCmd base and supplies only the confirmation caption
 * and question. Both are looked up with LocalizationService, and a fixed English text replaces any
 * value that starts with "@".
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;

namespace Ixtevo.Objectif.Components.VariationComponent.VariationViewModels.Commands
{
    [CommandPosition(500)]
    public class VariationViewDeleteCommand : DeleteViewCmd<VariationViewModel>
    {
        protected override bool GetExecuteAsync(VariationViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(VariationViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(VariationViewModel contextViewModel, object contextView)
        {
            // StartsWith is called on the result, so Localize has to return a non-null string for
            // this key.
            string caption = LocalizationService.Localize("VariationViewDeleteCommand_ConfirmCaption");
            if (caption.StartsWith("@"))
            {
                caption = "Delete element";
            }
            return caption;
        }

        protected override string GetConfirmQuestion(VariationViewModel contextViewModel, object contextView)
        {
            string confirmQuestion = LocalizationService.Localize("VariationViewDeleteCommand_ConfirmQuestion");
            if (confirmQuestion.StartsWith("@"))
            {
                confirmQuestion = "Are you sure you want to delete {0}?";
            }
            // The variation's Name fills {0}. For example, a variation named Beta gives "Are you
            // sure you want to delete Beta?", and a null Name leaves that spot empty.
            return String.Format(confirmQuestion, contextViewModel.Name);
        }

        public override void Execute(VariationViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
