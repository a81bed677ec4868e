using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    /// <summary>
    /// Command needed to delete a PackageMergeLink Symbol
    /// </summary>
    [CommandPosition(CommandPositionValues.Primary_01900)]
    public class PackageMergeLinkViewDeleteSymbolCommand : DeleteViewCmd<PackageMergeLinkViewModel>
    {
        /// <summary>
        /// Gets the caption of the confirm dialog that gets shown to the user.
        /// </summary>
        /// <param name="contextViewModel">The view model from which the command is executed.</param>
        /// <param name="contextView">The view from which the command is executed.</param>
        /// <returns>The caption.</returns>
        protected override string GetConfirmCaption(PackageMergeLinkViewModel contextViewModel, object contextView)
        {
            // A result starting with "@" means the key did not resolve, and the English caption is
            // used instead.
            var caption = LocalizationService.Localize("PackageMergeLinkViewDeleteSymbolCommand_ConfirmCaption");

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
        protected override string GetConfirmQuestion(PackageMergeLinkViewModel contextViewModel, object contextView)
        {
            var caption = LocalizationService.Localize("PackageMergeLinkViewDeleteSymbolCommand_ConfirmQuestion");

            if (caption.StartsWith("@"))
            {
                // "{0}" is replaced by the PackageMerge name, for example "Are you sure you want
                // to remove Merge1?".
                caption = "Are you sure you want to remove {0}?";
            }

            // PackageMerge must be non-null, or formatting the question throws.
            return string.Format(caption, contextViewModel.PackageMerge.Name);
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
        public override bool CanExecute(PackageMergeLinkViewModel contextViewModel)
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
        public override void Execute(PackageMergeLinkViewModel contextViewModel, object contextView)
        {
            // The confirmation and the removal are carried out by DeleteViewCmd.
            base.Execute(contextViewModel, contextView);
        }
    }
}
