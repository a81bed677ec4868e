namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Services;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// Open diagrams command for internal block diagram.
    /// </summary>
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(500)]
    public class InternalBlockDiagramCommandsGotoDiagramsCommand : GenericViewModelCommand
    {
        /// <summary>
        /// Executes command.
        /// </summary>
        /// <param name="contextViewModel">Related context view model</param>
        /// <param name="contextView">Related context view</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Querying and showing are separate so the dialog model can be obtained without
            // displaying it.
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
            // Internal block diagrams use the block-specific open-diagrams service rather than the
            // core one.
            return BlockOpenDiagramsService.QueryDialog(contextViewModel, DevianceContextEntityId);
        }

        /// <summary>
        /// Shows the select diagrams dialog.
        /// </summary>
        /// <param name="viewModelToShow">the dialog model to show</param>
        private void ShowView(SelectDiagramsDialogModel viewModelToShow)
        {
            // Nothing to show when the query returns null.
            if (viewModelToShow == null)
            {
                return;
            }
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, delegate(DialogResult result)
            {
                // The dialog model is dropped from the factory after closing, whatever the dialog
                // result.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow);
            });
        }
    }
}
