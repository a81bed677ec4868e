using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    /// <summary>
    /// Command needed to delete a PackageContainmentLink Symbol.
    /// </summary>
    [CommandPosition(CommandPositionValues.Primary_01800)]
    public class PackageContainmentLinkViewDeleteSymbolCommand : DeleteViewCmd<PackageContainmentLinkViewModel>
    {
        /// <summary>
        /// Gets the caption of the confirm dialog that gets shown to the user.
        /// </summary>
        /// <param name="contextViewModel">The view model from which the command is executed.</param>
        /// <param name="contextView">The view from which the command is executed.</param>
        /// <returns>The caption.</returns>
        protected override string GetConfirmCaption(PackageContainmentLinkViewModel contextViewModel, object contextView)
        {
            // A result starting with "@" is taken as an unresolved key, and the English caption is
            // used instead.
            var caption = LocalizationService.Localize("PackageContainmentLinkViewDeleteSymbolCommand_ConfirmCaption");

            if (caption.StartsWith("@"))
            {
                caption = "Remove element";
            }

            return caption;
        }

        /// <summary>
        /// Gets the text of the confirm dialog that gets shown to the user.
        /// </summary>
        /// <param name="contextViewModel">The view model from which the command is executed.</param>
        /// <param name="contextView">The view from which the command is executed.</param>
        /// <returns>The text</returns>
        protected override string GetConfirmQuestion(PackageContainmentLinkViewModel contextViewModel, object contextView)
        {
            // If the question key does not resolve, fixed English text is used.
            var caption = LocalizationService.Localize("PackageContainmentLinkViewDeleteSymbolCommand_ConfirmQuestion");

            if (caption.StartsWith("@"))
            {
                caption = "Are you sure you want to remove the Containment Relationship?";
            }

            // The question has no placeholder, so it never names the elements involved.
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
        /// <returns>True, if this can be executed; otherwise, false.</returns>
        public override bool CanExecute(PackageContainmentLinkViewModel contextViewModel)
        {
            // Whether the command is enabled is decided entirely by DeleteViewCmd.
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
        public override void Execute(PackageContainmentLinkViewModel contextViewModel, object contextView)
        {
            // The confirmation and the removal are left to the base command.
            base.Execute(contextViewModel, contextView);
        }
    }
}
