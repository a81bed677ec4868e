namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// Open diagrams command for block diagram.
    /// </summary>
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(500)]
    public class BlockDiagramCommandsGotoDiagramsCommand : GenericViewModelCommand
    {
        /// <summary>
        /// Executes command.
        /// </summary>
        /// <param name="contextViewModel">Related context view model</param>
        /// <param name="contextView">Related context view</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The query and the display are split so QueryViewModelToProceed can be called on its
            // own, without opening a dialog.
            SelectDiagramsDialogModel viewModelToShow = QueryViewModelToProceed(contextViewModel);
            ShowView(viewModelToShow);
        }

        /// <summary>
        /// Executes operation to query context.
        /// </summary>
        /// <param name="contextViewModel">Related context view model</param>
        /// <returns>The select diagrams dialog model</returns>
        public SelectDiagramsDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            // The block diagram uses the shared core OpenDiagramsService, whereas the internal
            // block diagram command uses BlockOpenDiagramsService.
            return OpenDiagramsService.QueryDialog(contextViewModel, DevianceContextEntityId);
        }

        /// <summary>
        /// Shows the select diagrams dialog.
        /// </summary>
        /// <param name="viewModelToShow">the dialog model to show</param>
        private void ShowView(SelectDiagramsDialogModel viewModelToShow)
        {
            // A null dialog model means there is nothing to show, so no dialog opens.
            if (viewModelToShow == null)
            {
                return;
            }
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, delegate(DialogResult result)
            {
                // The dialog model is removed from the factory when the dialog closes, whatever
                // the result, so a later invocation gets a fresh instance.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow);
            });
        }
    }
}
