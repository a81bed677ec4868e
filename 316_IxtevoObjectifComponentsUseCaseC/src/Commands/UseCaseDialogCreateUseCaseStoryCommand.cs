/*
 * Creates a use case story from the use case dialog and names it either with the text typed for
 * the story or with a localized default. The new story is shown for editing, and once confirmed it
 * is assigned every flow that is currently selected. Cancelling the edit removes the story again.
 * InitDialog builds the story dialog under the use case dialog and disposes of it if setup fails.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    /// <summary>
    /// Provides a command to create a use case story
    /// </summary>
    [CommandPosition(2400)]
    [IsSessionContextIndependent]
    public class UseCaseDialogCreateUseCaseStoryCommand :
        CreateViewWithDialogCmd<UseCaseDialogModel, UseCaseStoryDialogModel, UseCaseStoryViewModel>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UseCaseDialogCreateUseCaseStoryCommand"/> class.
        /// </summary>
        public UseCaseDialogCreateUseCaseStoryCommand()
            : base("UseCaseStories")
        {
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context UI.</param>
        public override void Execute(UseCaseDialogModel contextViewModel, object contextView)
        {
            string name;
            // The typed text becomes the name only if it is not empty and does not equal the
            // selected story's name. For example, text equal to the selected story's name gives
            // the localized default, while "Login" with a differently named story selected gives
            // "Login".
            if ((contextViewModel.SelectedUseCaseStory != null
                    && contextViewModel.SelectedUseCaseStory.Name == contextViewModel.SelectedUseCaseStoryItemText)
                || string.IsNullOrEmpty(contextViewModel.SelectedUseCaseStoryItemText))
            {
                name = LocalizationService.Localize("UseCaseDialogCreateUseCaseStoryCommand_NewUseCaseStory");
            }
            else
            {
                name = contextViewModel.SelectedUseCaseStoryItemText;
            }

            // The story is added to the collection before the dialog opens, so it has to be
            // removed again when ShowDialog returns false.
            UseCaseStoryViewModel newViewModel = contextViewModel.CreateItemInUseCaseStories(true);
            newViewModel.Name = name;
            if (!ViewModelService.ViewService.ShowDialog(newViewModel, contextView))
            {
                contextViewModel.RemoveItemFromUseCaseStories(newViewModel);
                return;
            }

            // Walks the basic flow's alternate flows recursively, and each selected flow gets an
            // assigned-flow item that points at its IntermediaryId.
            foreach (UseCaseFlowViewModel selected in
                contextViewModel.BasicFlow.GetAlternateFlowsRecursive().Where(cur => cur.UiIsSelected))
            {
                var assigned = newViewModel.CreateItemInAssignedUseCaseFlows(true);
                assigned.UseCaseFlowIntermediaryId = selected.IntermediaryId;
            }

            // IsDirty is reset only after the flow assignments and the selection have been set.
            newViewModel.UiIsSelected = true;
            contextViewModel.SelectedUseCaseStory = newViewModel;
            newViewModel.IsDirty = false;
        }

        /// <summary>
        /// Initializes the dialog.
        /// </summary>
        /// <param name="contextViewModel">The model to use as context for this command.</param>
        /// <returns>
        /// The typed dialog to show.
        /// </returns>
        public override UseCaseStoryDialogModel InitDialog(UseCaseDialogModel contextViewModel)
        {
            // The dialog gets its parent before SetupDialog runs; if setup throws, OnDisposeDialog
            // releases the dialog and the same exception is rethrown.
            var dialog = new UseCaseStoryDialogModel();
            dialog.InitNew(null);
            dialog.SetParentViewModel(contextViewModel);
            try
            {
                SetupDialog(contextViewModel, dialog);
                return dialog;
            }
            catch
            {
                OnDisposeDialog(dialog);
                throw;
            }
        }
    }
}
