using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    /// <summary>
    /// Command needed to delete a PackageNode from a diagram.
    /// </summary>
    [CommandPosition(CommandPositionValues.Primary_01500)]
    public class PackageNodeViewDeleteSymbolCommand : DeleteViewCmd<PackageNodeViewModel>
    {
        /// <summary>
        /// Gets the caption of the confirm dialog that gets shown to the user.
        /// </summary>
        /// <param name="contextViewModel">The view model from which the command is executed.</param>
        /// <param name="contextView">The view from which the command is executed.</param>
        /// <returns>The caption.</returns>
        protected override string GetConfirmCaption(PackageNodeViewModel contextViewModel, object contextView)
        {
            // A result starting with "@" is taken as an unresolved key, and the English caption is
            // used instead.
            var caption = LocalizationService.Localize("PackageNodeViewDeleteSymbolCommand_ConfirmCaption");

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
        protected override string GetConfirmQuestion(PackageNodeViewModel contextViewModel, object contextView)
        {
            var caption = LocalizationService.Localize("PackageNodeViewDeleteSymbolCommand_ConfirmQuestion");

            if (caption.StartsWith("@"))
            {
                // "{0}" is filled with the package name, for example "Are you sure you want to
                // remove Core?".
                caption = "Are you sure you want to remove {0}?";
            }

            // contextViewModel.Package must be non-null here, or formatting the question throws.
            return string.Format(caption, contextViewModel.Package.Name);
        }

        /// <summary>
        /// Returns whether the command is executed synchronously or asynchronously.
        /// </summary>
        /// <param name="contextViewModel">The view model from which the command is executed.</param>
        /// <returns>If true, the conversation is executed asynchronously in a separate thread;
        ///   otherwise, the conversation is executed synchronously in the current thread.
        /// </returns>
        protected override bool GetExecuteAsync(PackageNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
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
        public override bool CanExecute(PackageNodeViewModel contextViewModel)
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
        public override void Execute(PackageNodeViewModel contextViewModel, object contextView)
        {
            // If the user declines, nothing is sent to the node service.
            if (!Confirm(contextViewModel, contextView))
            {
                return;
            }

            var executeAsynchronously = GetExecuteAsync(contextViewModel);

            // The removal runs as the "DeleteSymbol" operation of the diagram node service, so
            // only the diagram symbol is removed and the package element stays in the model.
            ViewModelService.ExecuteOperation(
                    "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.NodeModelService",
                    "DeleteSymbol",
                    contextViewModel,
                    new List<ViewModel> { contextViewModel },
                    contextViewModel.ParentDiagram.GetEdges().Where(e => e.IsMultiEdge).Cast<ViewModel>(),
                    executeAsynchronously);
        }
    }
}
