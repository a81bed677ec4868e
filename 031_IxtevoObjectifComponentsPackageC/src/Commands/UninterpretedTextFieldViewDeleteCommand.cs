/*
 * Deletes an uninterpreted text field after asking for confirmation. The caption and question of
 * that confirmation come from localization, with English fallbacks. Deletion itself, the execution
 * mode and the availability check all come unchanged from DeleteViewCmd.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    /// <summary>
    /// Command to delete a uninterpreted text field.
    /// </summary>
    [CommandPosition(CommandPositionValues.Primary_00300)]
    public class UninterpretedTextFieldViewDeleteCommand : DeleteViewCmd<UninterpretedTextFieldViewModel>
    {
        /// <inheritdoc />
        protected override bool GetExecuteAsync(UninterpretedTextFieldViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <inheritdoc />
        public override bool CanExecute(UninterpretedTextFieldViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        /// <inheritdoc />
        protected override string GetConfirmCaption(UninterpretedTextFieldViewModel contextViewModel, object contextView)
        {
            var caption = LocalizationService.Localize("UninterpretedTextFieldViewDeleteCommand_ConfirmCaption");

            // A localized text starting with @ is treated as a missing resource and replaced by
            // the English default.
            if (caption.StartsWith("@"))
            {
                caption = "Delete element";
            }

            return caption;
        }

        /// <inheritdoc />
        protected override string GetConfirmQuestion(UninterpretedTextFieldViewModel contextViewModel, object contextView)
        {
            var caption = LocalizationService.Localize("UninterpretedTextFieldViewDeleteCommand_ConfirmQuestion");

            if (caption.StartsWith("@"))
            {
                caption = "Are you sure you want to delete {0}?";
            }

            // The question is formatted with the field name, so a localized question must use {0}
            // for it. With the name Notes, the fallback reads "Are you sure you want to delete
            // Notes?". Other braces in the text make string.Format throw a FormatException.
            return string.Format(caption, contextViewModel.Name);
        }

        /// <inheritdoc />
        public override void Execute(UninterpretedTextFieldViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
