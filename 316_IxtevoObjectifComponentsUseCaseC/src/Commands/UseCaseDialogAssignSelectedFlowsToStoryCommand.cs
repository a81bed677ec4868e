/*
 * Lets a user with write access pick a story in a selection dialog and assigns to it the alternate
 * flows currently selected in the use case dialog. QueryDialog builds and initialises the story
 * dialog, fills it with the use case's stories through SetupDialog, and disposes it if setup
 * fails. ProcessSelection then replaces the chosen story's assigned flows and makes it the use
 * case's selected story, or clears that selection when no story was chosen. The command is
 * available only when a basic flow exists and at least one story is present.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using System.Collections;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(2600)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class UseCaseDialogAssignSelectedFlowsToStoryCommand
        : SelectFromDialogAndProcessCmd<UseCaseDialogModel, SelectUseCaseStoryDialogModel>
    {
        /// <summary>
        /// Identifier of the model service (<see cref="ModelServiceInquirer"/>).
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        /// <summary>
        /// Identifier of the model service's query operation.
        /// </summary>
        protected override string OperationId => "QueryBrowser";

        protected override void SetupDialog(UseCaseDialogModel contextViewModel, SelectUseCaseStoryDialogModel dialogModel)
        {
            // The context's UseCaseStories are added to the dialog. QueryDialog calls this only
            // after InitNew, so the dialog is already tied to the use case's EntityId.
            dialogModel.AddStories(contextViewModel.UseCaseStories);
        }

        #region QueryDialog

        /// <summary>
        /// Calls the setup method.
        /// </summary>
        public override SelectUseCaseStoryDialogModel QueryDialog(UseCaseDialogModel contextViewModel)
        {
            var result = new SelectUseCaseStoryDialogModel();
            result.InitNew(contextViewModel.EntityId, contextViewModel);

            // If setup throws, the partly built dialog is disposed before the exception is
            // rethrown, so the caller never receives it.
            try
            {
                SetupDialog(contextViewModel, result);
                return result;
            }
            catch
            {
                OnDisposeDialog(result);
                throw;
            }
        }

        #endregion

        #region ProcessSelection

        /// <summary>
        /// Handle the dialog.
        /// </summary>
        public override IEnumerable<ViewModel> ProcessSelection(UseCaseDialogModel contextViewModel, SelectUseCaseStoryDialogModel dialogModel)
        {
            if (dialogModel.SelectedStory != null)
            {
                var selectedStory = dialogModel.SelectedStory;
                // copy selected Flows to to selectedStory.
                selectedStory.ClearAssignedAlternateFlows();
                // All alternate flows under the basic flow are walked recursively, and only those
                // with UiIsSelected are kept. Since the story's assignments were cleared just
                // before, it ends up with one new entry per selected flow. For example, three
                // alternate flows with two selected give two assigned entries.
                foreach (var alternateFlow in contextViewModel.BasicFlow.GetAlternateFlowsRecursive().Where(cur => cur.UiIsSelected))
                {
                    var assignedUseCaseFlow = selectedStory.CreateItemInAssignedUseCaseFlows(true);
                    // The assignment stores the flow's IntermediaryId, not the flow object itself.
                    assignedUseCaseFlow.UseCaseFlowIntermediaryId = alternateFlow.IntermediaryId;
                }

                // exclusive selecting.
                selectedStory.UiIsSelected = true;
                contextViewModel.SelectedUseCaseStory = selectedStory;
            }
            else
            {
                // When no story was chosen, the use case's selected story is cleared and no story
                // assignments are changed.
                contextViewModel.SelectedUseCaseStory = null;
            }

            // Both branches return an empty sequence of view models.
            return Enumerable.Empty<ViewModel>();
        }

        #endregion

        #region CanExecute

        public override bool CanExecute(UseCaseDialogModel contextViewModel)
        {
            // Requires a basic flow, which ProcessSelection walks, and at least one story to
            // choose from. The checks short-circuit from left to right.
            return base.CanExecute(contextViewModel) && contextViewModel.BasicFlow != null &&
                   contextViewModel.UseCaseStories.Count > 0;
        }

        #endregion
    }
}
