/*
 * Opens a difference view for the revisions selected in an activity history dialog. Execute
 * resolves the selection into a request, and the request is built differently for a project-level
 * plan and for an activity-scoped plan. With one selected revision, that revision is the baseline
 * and the current revision id is left null. With two, the one with the higher RevisionPointId is
 * treated as current and the other as the older baseline. The resulting view model is either
 * refreshed in its open pane and shown again, or opened as a new document. CanExecute enables the
 * command only for one or two selected entries whose context activity sits at the root of a plan
 * or plan-difference view.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class ActivityHistoryDialogShowDifferencesCommand : ViewModelCommand<ActivityHistoryDialogModel>
    {
        public override void Execute(ActivityHistoryDialogModel contextViewModel, object contextView)
        {
            // A null result covers an invalid selection, an unknown plan type and a failed query,
            // so nothing is shown in any of those cases.
            var pv = QueryViewModel(contextViewModel);
            if (pv != null)
                ShowViewModel(pv);
        }

        public ViewModel QueryViewModel(ActivityHistoryDialogModel contextViewModel)
        {
            // Entries without ElementHistoryEntryView are dropped here, because the date copy
            // later reads that property. Sorting by RevisionPointId fixes which entry is older.
            var entries =
                contextViewModel.HistoryEntries.Where(entry => entry.IsSelected && entry.ElementHistoryEntryView != null)
                                .OrderBy(entry => entry.ElementHistoryEntryView.RevisionPointId).ToList();
            // CanExecute counts selected entries without the ElementHistoryEntryView filter, so
            // this count can still fall outside 1..2. For example, two entries may be selected
            // while only one has a view; that case then takes the single-entry path.
            if (entries.Count() < 1 || entries.Count() > 2)
                return null;
            else if (entries.Count() != 1)
                return QueryViewModel(contextViewModel, entries.Last(), entries.First());
            return QueryViewModel(contextViewModel, entries.Single());
        }

        public ViewModel QueryViewModel(ActivityHistoryDialogModel contextViewModel,
                                               ActivityHistoryEntryViewModel entryViewModel,
                                               ActivityHistoryEntryViewModel olderEntryViewModel = null)
        {
            // olderEntryViewModel may be null; that selects the single-revision comparison in the
            // helpers.
            if (contextViewModel == null || entryViewModel == null)
                return null;

            // Only these two plan types are supported; any other context plan yields null.
            if (contextViewModel.ContextProjectPlanViewModel is ProjectPlanViewModel)
            {
                var ppvm = contextViewModel.ContextProjectPlanViewModel as ProjectPlanViewModel;
                return GetProjectPlanDifferences(contextViewModel, ppvm, entryViewModel, olderEntryViewModel);
            }
            else if (contextViewModel.ContextProjectPlanViewModel is ActivityProjectPlanViewModel)
            {
                var appvm = contextViewModel.ContextProjectPlanViewModel as ActivityProjectPlanViewModel;
                return GetProjectPlanDifferences(contextViewModel, appvm, entryViewModel, olderEntryViewModel);
            }
            return null;
        }

        /// <summary>
        /// Builds a project-level difference query and runs it through ViewModelService, then
        /// stamps revision dates on the result.
        /// </summary>
        private static ProjectPlanDifferenceViewModel GetProjectPlanDifferences(ActivityHistoryDialogModel contextViewModel,
                                                                ProjectPlanViewModel projectPlanViewModel,
                                                                ActivityHistoryEntryViewModel entryViewModel,
                                                                ActivityHistoryEntryViewModel olderEntryViewModel = null)
        {
            var differenceInfo = new QueryProjectPlanDifferenceViewInfoModel();
            // Single revision: the query is scoped to the dialog's project and the plan owner.
            // CurrentActivityRevisionId stays null and the chosen entry is the baseline.
            if (olderEntryViewModel == null)
            {
                differenceInfo.Init(contextViewModel.ContextProjectId, projectPlanViewModel.OwnerEntityId);
                differenceInfo.QueryId = projectPlanViewModel.QueryId;
                differenceInfo.CurrentActivityRevisionId = null;
                differenceInfo.BaselineActivityRevisionId = entryViewModel.EntityId;
            }
            else
            {
                // Two revisions: the scope comes from the newer entry's project and parent
                // organization rather than from the dialog context.
                differenceInfo.Init(entryViewModel.ProjectId, entryViewModel.ParentOrganizationId);
                differenceInfo.QueryId = projectPlanViewModel.QueryId;
                differenceInfo.CurrentActivityRevisionId = entryViewModel.EntityId;
                differenceInfo.BaselineActivityRevisionId = olderEntryViewModel.EntityId;
            }
            // A single request is sent, and only its first result is used; if that result is not
            // the expected type, the method returns null.
            var request = new ViewModelRequest(typeof(ProjectPlanDifferenceViewModel),
                                               differenceInfo,
                                               DataServiceKind.ViewDataService);
            var result =
                ViewModelService.QueryViewModels(new List<ViewModelRequest>
                    { request }).FirstOrDefault() as ProjectPlanDifferenceViewModel;
            if (result == null)
                return null;
            // Dates are copied from the history entries because the query info carries only
            // revision ids. OlderRevisionDate is set only in the two-revision case.
            result.RevisionDate = entryViewModel.ElementHistoryEntryView.Date;
            if (olderEntryViewModel != null)
                result.OlderRevisionDate = olderEntryViewModel.ElementHistoryEntryView.Date;
            return result;
        }

        /// <summary>
        /// Same as the project plan overload, but scoped by activity: with no older entry it uses
        /// the dialog's context activity, otherwise the context activity and the newer entry's owner.
        /// </summary>
        private static ActivityProjectPlanDifferenceViewModel GetProjectPlanDifferences(ActivityHistoryDialogModel contextViewModel,
                                                                ActivityProjectPlanViewModel projectPlanViewModel,
                                                                ActivityHistoryEntryViewModel entryViewModel,
                                                                ActivityHistoryEntryViewModel olderEntryViewModel = null)
        {
            var differenceInfo = new QueryProjectPlanDifferenceViewInfoModel();
            if (olderEntryViewModel == null)
            {
                // Unlike the project overload, the scope always begins with the dialog's
                // ContextActivityId.
                differenceInfo.Init(contextViewModel.ContextActivityId, projectPlanViewModel.OwnerEntityId);
                differenceInfo.QueryId = projectPlanViewModel.QueryId;
                differenceInfo.CurrentActivityRevisionId = null;
                differenceInfo.BaselineActivityRevisionId = entryViewModel.EntityId;
            }
            else
            {
                differenceInfo.Init(contextViewModel.ContextActivityId, entryViewModel.OwnerEntityId);
                differenceInfo.QueryId = projectPlanViewModel.QueryId;
                differenceInfo.CurrentActivityRevisionId = entryViewModel.EntityId;
                differenceInfo.BaselineActivityRevisionId = olderEntryViewModel.EntityId;
            }
            var request = new ViewModelRequest(typeof(ActivityProjectPlanDifferenceViewModel),
                                               differenceInfo,
                                               DataServiceKind.ViewDataService);
            var result =
                ViewModelService.QueryViewModels(new List<ViewModelRequest>
                    { request }).FirstOrDefault() as ActivityProjectPlanDifferenceViewModel;
            if (result == null)
                return null;
            result.RevisionDate = entryViewModel.ElementHistoryEntryView.Date;
            if (olderEntryViewModel != null)
                result.OlderRevisionDate = olderEntryViewModel.ElementHistoryEntryView.Date;
            return result;

        }

        private static void ShowViewModel(ViewModel model)
        {
            // When the pane for this model is already open, raising ChildViewModelsChanged makes
            // it reload its children. It is opened in the document host in either case.
            if (WpfViewService.PaneService.IsPaneOpened(model, true))
            {
                if (model is ProjectPlanDifferenceViewModel)
                    (model as ProjectPlanDifferenceViewModel).InvokeChildViewModelsChanged(new EventArgs());
                else if (model is ActivityProjectPlanDifferenceViewModel)
                    (model as ActivityProjectPlanDifferenceViewModel).InvokeChildViewModelsChanged(new EventArgs());
            }
            WpfViewService.PaneService.OpenInDocumentContentHost(model, true, false, true);
        }

        /// <summary>
        /// Mirrors the selection rule in QueryViewModel: between one and two selected entries. It
        /// also refuses to run while a revision command is in progress.
        /// </summary>
        public override bool CanExecute(ActivityHistoryDialogModel contextViewModel)
        {
            if (contextViewModel == null)
                return false;
            if (contextViewModel.ContextActivityViewModel == null || contextViewModel.ContextProjectPlanViewModel == null)
                return false;
            var count = contextViewModel.HistoryEntries.Count(i => i.IsSelected);
            if (contextViewModel.IsRevisionCommandWorking || count < 1 || count > 2)
                return false;
            // Only a root activity of a plan or plan-difference view qualifies; nested activities
            // disable the command.
            return IsRootActivityViewModel(contextViewModel.ContextActivityViewModel);
        }

        /// <summary>
        /// Returns true when the parent is a plan view model, or an ActivityDifferenceViewModel
        /// whose own parent is a plan-difference view model. The caller must ensure
        /// activityViewModel is not null.
        /// </summary>
        private static bool IsRootActivityViewModel(ActivityViewModel activityViewModel)
        {
            if (!(activityViewModel.ParentViewModel is ProjectPlanViewModel) &&
                !(activityViewModel.ParentViewModel is ActivityProjectPlanViewModel) &&
                !((activityViewModel.ParentViewModel is ActivityDifferenceViewModel) &&
                  (activityViewModel.ParentViewModel.ParentViewModel is ProjectPlanDifferenceViewModel)) &&
                !((activityViewModel.ParentViewModel is ActivityDifferenceViewModel) &&
                  (activityViewModel.ParentViewModel.ParentViewModel is ActivityProjectPlanDifferenceViewModel)))
            {
                return false;
            }
            return true;
        }
    }
}
