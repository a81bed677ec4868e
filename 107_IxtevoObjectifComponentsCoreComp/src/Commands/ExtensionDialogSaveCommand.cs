/*
 * Saves the extension edited in the dialog: it inserts a model that has no EntityId yet and
 * updates one that has an id, then clears IsDirty and closes the view.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandPosition(3400)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ExtensionDialogSaveCommand : ViewModelCommand<ExtensionDialogModel>
    {
        public override void Execute(ExtensionDialogModel contextViewModel, object contextView)
        {
            // A null EntityId marks an extension that has not been stored yet.
            if (contextViewModel.EntityId == null)
            {
                InsertExtension(contextViewModel);
            }
            else
            {
                UpdateExtension(contextViewModel);
            }

            // If the insert or the update throws, these lines are skipped, so the dialog stays
            // open with its edits still marked dirty.
            contextViewModel.IsDirty = false;
            RiaFramework.RiaViewModel.ViewModelService.ViewService.CloseView(contextView);
        }

        private void InsertExtension(ExtensionDialogModel contextViewModel)
        {
            RiaFramework.RiaViewModel.ViewModelService.InsertViewModelAndQueryResult<ExtensionDialogModel>(contextViewModel);
        }

        private void UpdateExtension(ExtensionDialogModel contextViewModel)
        {
            RiaFramework.RiaViewModel.ViewModelService.UpdateViewModel(contextViewModel);
        }
    }
}
