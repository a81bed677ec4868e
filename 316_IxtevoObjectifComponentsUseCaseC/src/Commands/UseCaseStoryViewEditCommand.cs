/*
 * Edits a use case story in a dialog. Execute backs up the name and note, shows the dialog on the
 * story view model itself and restores both values on cancel. On confirm it resets the enclosing
 * use case dialog's story selection to this story, and it clears the dirty flag in both cases.
 * QueryDialog either loads the dialog model by entity id or creates and initializes a new one
 * parented to the story, and it disposes that model if setup fails.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(300)]
    [IsSessionContextIndependent]
    public class UseCaseStoryViewEditCommand : UpdateViewWithDialogCmd<UseCaseStoryViewModel, UseCaseStoryDialogModel>
    {
        protected override bool GetExecuteAsync(UseCaseStoryViewModel contextViewModel,
            UseCaseStoryDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(UseCaseStoryViewModel contextViewModel, object contextView)
        {
            // Only Name and Note are backed up, so a cancel reverts just these two properties.
            var nameBackup = contextViewModel.Name;
            var noteBackup = contextViewModel.Note;
            bool dialogResult = ViewModelService.ViewService.ShowDialog(contextViewModel, contextView);
            if (!dialogResult)
            {
                contextViewModel.Name = nameBackup;
                contextViewModel.Note = noteBackup;
            }
            else
            {
                var useCaseDialogModel =
                    ViewModelNavigationService.FindParentViewModel<UseCaseDialogModel>(contextViewModel);
                if (useCaseDialogModel != null)
                {
                    // Clearing the selection first makes the next assignment a change from null,
                    // even when this story was already selected.
                    useCaseDialogModel.SelectedUseCaseStory = null;
                    useCaseDialogModel.SelectedUseCaseStory = contextViewModel;
                }
            }

            // Runs after both confirm and cancel.
            contextViewModel.IsDirty = false;
        }

        public override UseCaseStoryDialogModel QueryDialog(UseCaseStoryViewModel contextViewModel)
        {
            UseCaseStoryDialogModel viewModel = null;
            // With no entity id there is nothing to query, so a new dialog model is initialized
            // and parented to the story.
            if (contextViewModel.EntityId != null)
            {
                viewModel = ViewModelService
                    .QueryViewModel<UseCaseStoryDialogModel>(contextViewModel.EntityId, DialogModelQueryDepth,
                        GetFilters());
            }
            else
            {
                viewModel = new UseCaseStoryDialogModel();
                viewModel.InitNew();
                viewModel.SetParentViewModel(contextViewModel);
            }

            try
            {
                // If SetupDialog throws, the model is handed to OnDisposeDialog and the exception
                // is rethrown, so the caller never receives a partly set-up dialog.
                SetupDialog(contextViewModel, viewModel);
                return viewModel;
            }
            catch
            {
                OnDisposeDialog(viewModel);
                throw;
            }
        }
    }
}
