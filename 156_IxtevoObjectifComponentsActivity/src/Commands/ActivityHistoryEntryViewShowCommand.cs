/*
 * Opens a past revision of the project plan that an activity history entry belongs to. The command
 * needs the top-most view model to be an ActivityHistoryDialogModel that has both a context
 * activity and a context project plan. CanExecute also requires the activity to sit at the root of
 * a plan or a plan difference view. QueryViewModel asks for the same kind of plan, with the same
 * query id, at the entry's revision point. ShowViewModel then opens that plan as the active
 * document, passing the entry's date converted from UTC to local time.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WpfViewService;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]

    public class ActivityHistoryEntryViewShowCommand : ViewModelCommand<ActivityHistoryEntryViewModel>
    {
        public override bool CanExecute(ActivityHistoryEntryViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }
            var dialogModel = contextViewModel.TopMostViewModel as ActivityHistoryDialogModel;
            if (dialogModel == null)
            {
                return false;
            }
            if (dialogModel.ContextActivityViewModel == null || dialogModel.ContextProjectPlanViewModel == null)
            {
                return false;
            }
            return IsRootActivityViewModel(dialogModel.ContextActivityViewModel);
        }

        /// <summary>
        /// An activity is root-level when its parent is a ProjectPlanViewModel or an
        /// ActivityProjectPlanViewModel. It is also root-level when its parent is an
        /// ActivityDifferenceViewModel whose own parent is a ProjectPlanDifferenceViewModel or an
        /// ActivityProjectPlanDifferenceViewModel.
        /// </summary>
        private bool IsRootActivityViewModel(ActivityViewModel activityViewModel)
        {
            return activityViewModel.ParentViewModel is ProjectPlanViewModel ||
                   activityViewModel.ParentViewModel is ActivityProjectPlanViewModel ||
                   (activityViewModel.ParentViewModel is ActivityDifferenceViewModel &&
                    activityViewModel.ParentViewModel.ParentViewModel is ProjectPlanDifferenceViewModel) ||
                   (activityViewModel.ParentViewModel is ActivityDifferenceViewModel &&
                    activityViewModel.ParentViewModel.ParentViewModel is ActivityProjectPlanDifferenceViewModel);
        }

        /// <summary>
        /// Does nothing when QueryViewModel finds no plan. QueryViewModel repeats the dialog and
        /// context checks but not the root check made in CanExecute.
        /// </summary>
        public override void Execute(ActivityHistoryEntryViewModel contextViewModel, object contextView)
        {
            var viewModel = QueryViewModel(contextViewModel);
            if (viewModel != null)
            {
                ShowViewModel(contextViewModel, viewModel);
            }
        }

        public ViewModel QueryViewModel(ActivityHistoryEntryViewModel contextViewModel)
        {
            // if no dialog is active, no ContextActivityViewModel and ContextProjectPlanViewModel are reachable
            // so no execute
            if (!(contextViewModel.TopMostViewModel is ActivityHistoryDialogModel dialogModel))
            {
                return null;
            }
            if (dialogModel.ContextActivityViewModel == null || dialogModel.ContextProjectPlanViewModel == null)
            {
                return null;
            }
            // Only entries whose id is a RevisionEntityId produce a request. Any other id returns
            // null.
            if (contextViewModel.EntityId is RevisionEntityId revisionId)
            {
                ViewModelRequest viewModelRequest;
                if (dialogModel.ContextProjectPlanViewModel is ProjectPlanViewModel)
                {
                    // The request reuses the current plan's QueryId and adds the entry's revision
                    // point, so it fetches the same plan at that revision through the view data
                    // service.
                    viewModelRequest = new ViewModelRequest(typeof(ProjectPlanViewModel), dialogModel.ContextProjectPlanViewModel.QueryId, null, revisionId.RevisionPointId, DataServiceKind.ViewDataService);
                }
                else if (dialogModel.ContextProjectPlanViewModel is ActivityProjectPlanViewModel)
                {
                    viewModelRequest = new ViewModelRequest(typeof(ActivityProjectPlanViewModel), dialogModel.ContextProjectPlanViewModel.QueryId, null, revisionId.RevisionPointId, DataServiceKind.ViewDataService);
                }
                else
                {
                    // Plan types other than the two handled above give no request.
                    return null;
                }
                // Returns the first queried view model, or null when the query returns nothing.
                return ViewModelService.QueryViewModels(new[] { viewModelRequest }).FirstOrDefault();
            }
            return null;
        }

        private static void ShowViewModel(ActivityHistoryEntryViewModel contextViewModel, ViewModel revisionProjectPlanViewModel)
        {
            // If the revision plan is already open, its child-changed notification is raised
            // before it is opened and activated again.
            if (PaneService.IsPaneOpened(revisionProjectPlanViewModel, true))
            {
                ProjectPlanViewModelUtil.InvokeProjectPlanChildViewModelsChanged(revisionProjectPlanViewModel);
            }
            // The entry date is taken as UTC and turned into local time before it is handed to the
            // pane.
            DateTime convertedTime = TimeZoneInfo.ConvertTime(contextViewModel.ElementHistoryEntryView.Date, TimeZoneInfo.Utc, TimeZoneInfo.Local);
            PaneService.OpenInDocumentContentHost(revisionProjectPlanViewModel, open: true, false, active: true, convertedTime);
        }
    }
}
