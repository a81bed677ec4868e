using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    /// <summary>
    ///   Command needed to delete a PackageImportLink.
    /// </summary>
    [CommandPosition(CommandPositionValues.Primary_02000)]
    public class PackageImportLinkViewDeleteCommand : DeleteViewCmd<PackageImportLinkViewModel>
    {
        /// <summary>
        /// Gets the caption of the confirm dialog that gets shown to the user.
        /// </summary>
        /// <param name="contextViewModel">The view model from which the command is executed.</param>
        /// <param name="contextView">The view from which the command is executed.</param>
        /// <returns>The caption.</returns>
        protected override string GetConfirmCaption(PackageImportLinkViewModel contextViewModel, object contextView)
        {
            // A result starting with "@" is taken as an unresolved localization key, so the
            // English caption is used instead.
            var caption = LocalizationService.Localize("PackageImportLinkViewDeleteCommand_ConfirmCaption");

            // Only the first character is checked, so a real translation must not begin with "@".
            if (caption.StartsWith("@"))
            {
                caption = "Delete element";
            }

            return caption;
        }

        /// <summary>
        /// Gets the text of the confirm dialog that gets shown to the user.
        /// </summary>
        /// <param name="contextViewModel">The view model from which the command is executed.</param>
        /// <param name="contextView">The view from which the command is executed.</param>
        /// <returns>The text</returns>
        protected override string GetConfirmQuestion(PackageImportLinkViewModel contextViewModel, object contextView)
        {
            // The same "@" fallback rule applies to the question text.
            var caption = LocalizationService.Localize("PackageImportLinkViewDeleteCommand_ConfirmQuestion");

            if (caption.StartsWith("@"))
            {
                caption = "Are you sure you want to delete this Import Relationship?";
            }

            return caption;
        }

        /// <summary>
        ///   Determines whether this command is executable in its current state.
        /// </summary>
        /// <param name="contextViewModel">
        ///   The view model used to execute this command.
        ///   This parameter can be <see langword="null" />,
        ///   if this command does not require any view model.
        /// </param>
        /// <returns>True, if this command can be executed; otherwise, false.</returns>
        public override bool CanExecute(PackageImportLinkViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        /// <summary>
        ///   Executes this command.
        /// </summary>
        /// <param name="contextViewModel">
        ///   The view model which should be modified during the command execution.
        ///   This parameter is never <see langword="null" />.
        /// </param>
        /// <param name="contextView">An object representing the active screen at the moment of
        ///   command execution. Example: Window object or user control.
        /// </param>
        public override void Execute(PackageImportLinkViewModel contextViewModel, object contextView)
        {
            // If the user declines, nothing is deleted and the method returns before any service
            // call.
            if (!Confirm(contextViewModel, contextView))
            {
                return;
            }

            // The base class decides whether the deletion runs on a separate thread or on the
            // current one.
            var executeAsynchronously = GetExecuteAsync(contextViewModel);
            // This deletes the PackageImport element behind the link, not the link view model
            // itself, so the relationship is removed from the model and not just from this
            // diagram.
            ViewModelService.DeleteViewModel(contextViewModel.PackageImport, executeAsynchronously);
        }
    }
}
