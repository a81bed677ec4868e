/*
 * Removes a text snippet from its parent stereotype detail view model, clearing the selection
 * first and then renumbering and revalidating the remaining snippets; it does nothing when the
 * parent is not a StereoTypeDetailViewModel.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.NotDefined)]
    public class StereoTypeTextSnippetViewRemoveCommand : ViewModelCommand<StereoTypeTextSnippetViewModel>
    {
        public override void Execute(StereoTypeTextSnippetViewModel contextViewModel, object contextView)
        {
            if (!(contextViewModel.ParentViewModel is StereoTypeDetailViewModel parentViewModel))
            {
                return;
            }

            // Selection is cleared before removal so it is not left on the removed snippet.
            parentViewModel.SelectedTextSnippet = null;
            parentViewModel.RemoveItemFromTextSnippets(contextViewModel);

            parentViewModel.InitSnippetPositions();
            parentViewModel.ValidateTextSnippets(null);
        }        
    }
}
