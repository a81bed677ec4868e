/*
 * Four commands edit the two relationship lists of a RequirementDialogModel: one pair adds to or
 * removes from Contained, the other pair adds to or removes from ContainedIn. Each add command
 * runs the BrowserService select-elements operation. It restricts the dialog with the shared
 * filter builder and to SystemRequirementViewModel elements, then creates one list entry per
 * accepted element and fills it with a freshly queried ReqDialogRequirementViewModel. After
 * changing Contained, both Contained commands clear IsAccumulatedPlannedWorkloadLoaded and start a
 * background task that recomputes AccumulatedPlannedWorkload from every remaining target. Each add
 * command saves the first accepted element under its own setting key, and passes that same key
 * back when it builds the next browser query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    /// <summary>
    /// Adds requirements to the contained list.
    /// </summary>
    [CommandPosition(6000)]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write)]
    [IsSessionContextIndependent]
    public class RequirementDialogAddContainedRequirementCommand : SelectFromDialogAndProcessCmd<RequirementDialogModel, SelectElementsDialogModel>
    {

        #region SelectFromDialogAndProcessCmd Overrides

        /// <summary>
        /// Service and operation are named by strings, so a rename on the service side is not
        /// caught at compile time; the ContainedIn add command uses the same pair.
        /// </summary>
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryBrowserForSelectElements"; }
        }

        protected override ViewModel GetInputViewModel(RequirementDialogModel contextViewModel)
        {
            // InitNew runs before any property is set. The dialog owner becomes the preloaded
            // entity, and SETTING_KEY is the key that SaveSettings writes to, which links each
            // query to the previous selection.
            QueryBrowserInfoModel queryBrowserInfo = new QueryBrowserInfoModel();
            queryBrowserInfo.InitNew(null);
            queryBrowserInfo.PreLoadedEntityId = contextViewModel.OwnerEntityId;
            queryBrowserInfo.EntityToPreloadSettingKey = SETTING_KEY;
            queryBrowserInfo.LoadPreloadedEntityChildren = true;
            return queryBrowserInfo;
        }

        protected override IEnumerable<Filter> GetFilters(RequirementDialogModel contextViewModel)
        {
            // Shared with the ContainedIn add command, so both dialogs exclude the same ids:
            // already linked requirements in either list plus the dialog's own requirement.
            return RequirementDialogSelectDialogFilterBuilder.GetFilters(contextViewModel);
        }

        protected override void SetupDialog(RequirementDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            // A null PreloadedEntityId means nothing was preloaded, so there is nothing to expand.
            if (dialogModel.PreloadedEntityId != null)
            {
                BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
            }
            // ProcessSelection filters on this same full type name, so the two strings must change
            // together.
            dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.SystemRequirementViewModel");
        }

        public override IEnumerable<ViewModel> ProcessSelection(RequirementDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            // With an empty selection, neither the list nor the settings are touched. Every path
            // returns null.
            if (dialogModel.SelectedElements.Count() < 1)
                return null;
            // The comparison is on the exact runtime full name, so any other type, including a
            // subclass, is silently skipped. This query is lazy and is evaluated twice: once by
            // the loop and again by FirstOrDefault.
            IEnumerable<ViewModel> selectedViewsInBrowser = dialogModel.SelectedElements.Where(vm => vm.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.SystemRequirementViewModel");
            foreach (ViewModel viewModel in selectedViewsInBrowser)
            {
                // The entry is added before its target is known. If the query fails with
                // MultiUserException, only this empty entry is removed before rethrowing, and
                // entries already filled for earlier elements in the same loop stay in the list.
                RequirementDialogContainedViewModel itemInContained = contextViewModel.CreateItemInContained(true);
                try
                {
                    // The list holds ReqDialogRequirementViewModel instances, so the browser view
                    // model is not reused; only its EntityId carries over.
                    ReqDialogRequirementViewModel selectedRequirement = ViewModelService.QueryViewModel<ReqDialogRequirementViewModel>(viewModel.EntityId);
                    itemInContained.TargetRequirement = selectedRequirement;
                }
                catch (MultiUserException)
                {
                    contextViewModel.RemoveItemFromContained(itemInContained);
                    throw;
                }
            }
            // FirstOrDefault yields null when no selected element had the accepted type, and
            // SaveSettings then skips saving.
            SaveSettings(selectedViewsInBrowser.FirstOrDefault());

            return null;
        }

        private void SaveSettings(ViewModel selectedViewModel)
        {
            // Saving is skipped for a null selection or for an element with no parent view model.
            if((selectedViewModel != null) && (selectedViewModel.ParentViewModel != null))
            {
                // The call's result is neither awaited nor kept.
                SelectElementSettingsService.SaveAsync(selectedViewModel, RequirementDialogAddContainedRequirementCommand.SETTING_KEY);
            }
        }
        
        #endregion SelectFromDialogAndProcessCmd Overrides

        public override void Execute(RequirementDialogModel contextViewModel, object contextView)
        {
            // The base call runs first, so the recomputation below sees Contained as that call
            // left it.
            base.Execute(contextViewModel, contextView);

            // The flag is cleared before the task starts and is set back only in the task's
            // finally block. It therefore returns to true after success, after failure, and when
            // the list is empty.
            contextViewModel.IsAccumulatedPlannedWorkloadLoaded = false;

            // This is a cold task, started explicitly on the current scheduler. Execute returns
            // without waiting, and nothing keeps or observes the task.
            Task loadAccumulatedPlannedWorkloadTask = new Task(() =>
            {
                try
                {
                    // When Contained is empty, AccumulatedPlannedWorkload is not reset and keeps
                    // its previous value.
                    if (contextViewModel.Contained.Count > 0)
                    {
                        // The targets of all current entries are passed as the operation input
                        // with an empty filter list. The result is cast directly, so any other
                        // result type throws and lands in the catch below.
                        AccumulatedPlannedWorkloadViewModel accumulatedPlannedWorkloadViewModel = (AccumulatedPlannedWorkloadViewModel)ViewModelService.ExecuteOperation(LoadAccumulatedPlannedWorkloadModelServiceId,
                            LoadAccumulatedPlannedWorkloadOperationId,
                            contextViewModel,
                            contextViewModel.Contained.Select(contained => contained.TargetRequirement),
                            new List<Filter>(),
                            null,
                            false,
                            null);
                        contextViewModel.AccumulatedPlannedWorkload = accumulatedPlannedWorkloadViewModel.AccumulatedPlannedWorkload;
                    }
                }
                catch (Exception ex)
                {
                    // The error is reported first. The rethrow only faults the unobserved task and
                    // does not reach the caller of Execute.
                    ErrorProvider.Instance.AddError(ex);
                    throw;
                }
                finally
                {
                    contextViewModel.IsAccumulatedPlannedWorkloadLoaded = true;
                }
            });
            loadAccumulatedPlannedWorkloadTask.Start();
        }

        public override SelectElementsDialogModel QueryDialog(RequirementDialogModel contextViewModel)
        {
            return base.QueryDialog(contextViewModel, true);
        }

        /// <summary>
        /// This key differs from the ContainedIn command's key, so the two dialogs remember
        /// separate browser positions.
        /// </summary>
        private const string SETTING_KEY = "RequirementDialogAddContainedRequirementSetting";
        /// <summary>
        /// The Remove command declares the same two identifiers, and the values must stay in step
        /// for both commands to compute the same workload.
        /// </summary>
        private const string LoadAccumulatedPlannedWorkloadModelServiceId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.AccumulatedPlannedWorkloadService";
        private const string LoadAccumulatedPlannedWorkloadOperationId = "QueryWorkloadForRequirement";
    }

    /// <summary>
    /// Removes selected requirement from the contained list.
    /// </summary>
    [CommandPosition(6100)]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write)]
    [IsSessionContextIndependent]
    public class RequirementDialogRemoveContainedRequirementCommand : ViewModelCommand<RequirementDialogModel>
    {
        private const string LoadAccumulatedPlannedWorkloadModelServiceId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.AccumulatedPlannedWorkloadService";
        private const string LoadAccumulatedPlannedWorkloadOperationId = "QueryWorkloadForRequirement";

        public override void Execute(RequirementDialogModel contextViewModel, object contextView)
        {
            // The recomputation below runs even when nothing was selected and nothing was removed.
            if (contextViewModel.SelectedContainedReq != null)
                contextViewModel.RemoveItemFromContained(contextViewModel.SelectedContainedReq);

            // This follows the same loading-flag and background-task pattern as the add command,
            // run after the removal so the removed target is excluded.
            contextViewModel.IsAccumulatedPlannedWorkloadLoaded = false;

            Task loadAccumulatedPlannedWorkloadTask = new Task(() =>
            {
                try
                {
                    if (contextViewModel.Contained.Count > 0)
                    {
                        AccumulatedPlannedWorkloadViewModel accumulatedPlannedWorkloadViewModel = (AccumulatedPlannedWorkloadViewModel)ViewModelService.ExecuteOperation(
                            RequirementDialogRemoveContainedRequirementCommand.LoadAccumulatedPlannedWorkloadModelServiceId,
                            RequirementDialogRemoveContainedRequirementCommand.LoadAccumulatedPlannedWorkloadOperationId,
                            contextViewModel,
                            contextViewModel.Contained.Select(contained => contained.TargetRequirement),
                            new List<Filter>(),
                            null,
                            false,
                            null);
                        contextViewModel.AccumulatedPlannedWorkload = accumulatedPlannedWorkloadViewModel.AccumulatedPlannedWorkload;
                    }
                }
                catch (Exception ex)
                {
                    ErrorProvider.Instance.AddError(ex);
                    throw;
                }
                finally
                {
                    contextViewModel.IsAccumulatedPlannedWorkloadLoaded = true;
                }
            });
            loadAccumulatedPlannedWorkloadTask.Start();
        }

        public override bool CanExecute(RequirementDialogModel contextViewModel)
        {
            // This guard keeps the command disabled without a selection, on top of the base access
            // checks.
            return base.CanExecute(contextViewModel) && (contextViewModel.SelectedContainedReq != null);
        }
    }

    /// <summary>
    /// Adds requirements to the containedIn list.
    /// </summary>
    [CommandPosition(6200)]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write)]
    [IsSessionContextIndependent]
    public class RequirementDialogAddContainedInRequirementCommand : SelectFromDialogAndProcessCmd<RequirementDialogModel, SelectElementsDialogModel>
    {

        #region SelectFromDialogAndProcessCmd Overrides

        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryBrowserForSelectElements"; }
        }

        protected override ViewModel GetInputViewModel(RequirementDialogModel contextViewModel)
        {
            QueryBrowserInfoModel queryBrowserInfo = new QueryBrowserInfoModel();
            queryBrowserInfo.InitNew(null);
            queryBrowserInfo.PreLoadedEntityId = contextViewModel.OwnerEntityId;
            queryBrowserInfo.EntityToPreloadSettingKey = SETTING_KEY;
            queryBrowserInfo.LoadPreloadedEntityChildren = true;
            return queryBrowserInfo;
        }

        protected override IEnumerable<Filter> GetFilters(RequirementDialogModel contextViewModel)
        {
            return RequirementDialogSelectDialogFilterBuilder.GetFilters(contextViewModel);
        }

        protected override void SetupDialog(RequirementDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            if (dialogModel.PreloadedEntityId != null)
            {
                BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
            }
            dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.SystemRequirementViewModel");
        }

        public override IEnumerable<ViewModel> ProcessSelection(RequirementDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            if (dialogModel.SelectedElements.Count() < 1)
                return null;
            IEnumerable<ViewModel> selectedViewsInBrowser = dialogModel.SelectedElements.Where(vm => vm.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.SystemRequirementViewModel");
            foreach (ViewModel viewModel in selectedViewsInBrowser)
            {
                // This mirrors the Contained add, but the chosen requirement becomes the entry's
                // SourceRequirement rather than its TargetRequirement.
                RequirementDialogContainedInViewModel itemInContained = contextViewModel.CreateItemInContainedIn(true);
                try
                {
                    ReqDialogRequirementViewModel selectedRequirement = ViewModelService.QueryViewModel<ReqDialogRequirementViewModel>(viewModel.EntityId);
                    itemInContained.SourceRequirement = selectedRequirement;
                }
                catch (MultiUserException)
                {
                    // Only the entry created in this iteration is rolled back; earlier ones stay.
                    contextViewModel.RemoveItemFromContainedIn(itemInContained);
                    throw;
                }
            }
            SaveSettings(selectedViewsInBrowser.FirstOrDefault());

            return null;
        }

        private void SaveSettings(ViewModel selectedViewModel)
        {
            if ((selectedViewModel != null) && (selectedViewModel.ParentViewModel != null))
            {
                // Saved under this command's own key, the same key GetInputViewModel passes for
                // preloading.
                SelectElementSettingsService.SaveAsync(selectedViewModel, RequirementDialogAddContainedInRequirementCommand.SETTING_KEY);
            }
        }
        
        #endregion SelectFromDialogAndProcessCmd Overrides

        public override SelectElementsDialogModel QueryDialog(RequirementDialogModel contextViewModel)
        {
            return base.QueryDialog(contextViewModel, true);
        }

        private const string SETTING_KEY = "RequirementDialogAddContainedInRequirementSetting";
    }

    /// <summary>
    /// Removes selected requirement from the containedIn list.
    /// </summary>
    [CommandPosition(6300)]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write)]
    [IsSessionContextIndependent]
    public class RequirementDialogRemoveContainedInRequirementCommand : ViewModelCommand<RequirementDialogModel>
    {
        /// <summary>
        /// Unlike the Contained remove, this command triggers no workload recomputation, because
        /// the accumulated workload is built only from Contained targets.
        /// </summary>
        public override void Execute(RequirementDialogModel contextViewModel, object contextView)
        {
            if (contextViewModel.SelectedContainedInReq != null)
                contextViewModel.RemoveItemFromContainedIn(contextViewModel.SelectedContainedInReq);
        }

        public override bool CanExecute(RequirementDialogModel contextViewModel)
        {
            return base.CanExecute(contextViewModel) && (contextViewModel.SelectedContainedInReq != null);
        }
    }
}
