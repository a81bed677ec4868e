using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    /// <summary>
    ///     Command for deleting a PackageNodeUseCaseDiagram.
    /// </summary>
    [CommandPosition(300)]
    public class PackageNodeUseCaseDiagramViewDeleteCommand : DeleteViewCmd<PackageNodeUseCaseDiagramViewModel>
    {
        /// <summary>
        /// A localized value starting with "@" falls back to the English caption.
        /// </summary>
        protected override string GetConfirmCaption(PackageNodeUseCaseDiagramViewModel contextViewModel, object contextView)
        {
            var resourceName = "PackageNodeUseCaseDiagramViewDeleteCommand_ConfirmCaption";

            var name = LocalizationService.Localize(resourceName);
            if (name.StartsWith("@")) name = "Delete element";

            return name;
        }

        /// <summary>
        /// {0} in the resolved text receives the package node's Name.
        /// </summary>
        protected override string GetConfirmQuestion(PackageNodeUseCaseDiagramViewModel contextViewModel, object contextView)
        {
            var resourceName = "PackageNodeUseCaseDiagramViewDeleteCommand_ConfirmQuestion";

            var name = LocalizationService.Localize(resourceName);
            if (name.StartsWith("@")) name = "Are you sure you want to delete {0}?";

            return string.Format(name, contextViewModel.Name);
        }

        /// <summary>
        /// Determines whether this command can be executed.
        /// </summary>
        /// <param name="contextViewModel">Context view model to delete.</param>
        /// <returns>true if the command can be executed, otherwise false.</returns>
        public override bool CanExecute(PackageNodeUseCaseDiagramViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="contextViewModel">Context view model to delete.</param>
        /// <param name="contextView">Context view which the command was invoked from.</param>
        public override void Execute(PackageNodeUseCaseDiagramViewModel contextViewModel, object contextView)
        {
            // Panes hosting this diagram's documents are closed before the base delete runs, so no
            // open pane is left showing the deleted diagram.
            WpfViewService.PaneService.ClosePanesInDocumentContentHost(contextViewModel);
            base.Execute(contextViewModel, contextView);
        }
    }
}
