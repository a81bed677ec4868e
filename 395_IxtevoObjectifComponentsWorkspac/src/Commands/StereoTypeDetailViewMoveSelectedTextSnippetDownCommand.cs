/*
 * Command that moves the selected text snippet of a stereotype detail view model down; both the
 * move and whether the command is enabled are decided by that view model.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(4700)]
    [CommandRequiredAccessRight(AccessKind.NotDefined)]
    public class StereoTypeDetailViewMoveSelectedTextSnippetDownCommand : ViewModelCommand<StereoTypeDetailViewModel>
    {
        public override void Execute(StereoTypeDetailViewModel contextViewModel, object contextView)
        {
            contextViewModel.MoveSelectedTextSnippetDown();
        }

        /// <summary>
        /// Enabled only when the view model reports that the selected snippet can move down.
        /// </summary>
        public override bool CanExecute(StereoTypeDetailViewModel contextViewModel)
        {
            return contextViewModel.CanMoveSelectedTextSnippetDown();
        }
    }
}
