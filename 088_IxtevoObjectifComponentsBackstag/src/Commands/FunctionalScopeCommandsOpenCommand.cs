/*
 * Opens the configuration window for a FunctionalScope in two phases. BeginExecute synchronously
 * shows a cached or freshly created placeholder view model, flagged IsLoading and IsOpening. A
 * background task then builds the full view model, swaps it into the placeholder's pane and sets
 * it up. The IsLoading, IsUpdating and IsOpening flags on the shown view model coordinate these
 * phases. A continuation reports errors and resets the flags. Execute is the synchronous variant,
 * which builds and shows the view in one go. After setup, both paths clear the dirty state and
 * then mark the view model dirty again only if new stereotypes are still unconfirmed.
 */
using log4net;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.FunctionalScope")]
    [CommandPosition(200)]
    [DefaultCommand]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class FunctionalScopeCommandsOpenCommand : GenericProceedToNextViewCmd<FunctionalScopeConfigurationWindowModel>, IAsyncViewModelCommand
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(FunctionalScopeCommandsOpenCommand));

        /// <summary>
        /// Synchronous path: queries and sets up the target view model with the current culture's
        /// language tag. It then ends loading, resets dirty tracking and shows the view.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Step 00 - Init Ietf language tag

            CultureInfo cultureInfo = LocalizationService.GetCurrentCulture();

            // Step 01 - Query ViewModel

            var viewModelToProceed = this.QueryViewModelToProceed(contextViewModel);

            // Step 02 - Setup ViewModel

            this.SetupViewModelToProceed(viewModelToProceed, cultureInfo?.IetfLanguageTag);

            viewModelToProceed.IsLoading = false;
            // Clears dirty flags raised by the setup itself, so only the check below can leave the
            // view model marked as changed.
            viewModelToProceed.ResetIsDirtyRecursive();

            if (this.InformAboutNewStereoTypesIfNecessary(viewModelToProceed))
            {
                viewModelToProceed.IsDirty = true;
            }

            // Step 06 - Show view
            ShowView(viewModelToProceed);
        }

        /// <summary>
        /// Looks up an existing view model in the factory by the configuration window data type and
        /// DevianceContextEntityId. When none exists, it creates one and flags it as loading and
        /// opening, which BeginExecute uses to tell a new window from one already open. Either
        /// result is shown.
        /// </summary>
        private FunctionalScopeConfigurationWindowModel OpenInitialView(ViewModel contextViewModel)
        {
            FunctionalScopeConfigurationWindowModel initialViewModel;

            // attempt to find the view in the factory

            ViewModelFactory.TryGetViewModel(
                null,
                new ViewDataId(typeof(FunctionalScopeConfigurationWindowData), this.DevianceContextEntityId),
                out initialViewModel);

            if (null == initialViewModel)
            {
                // no view model found in cache - we need to create the view

                // Step 01 - Init Empty configuration view:

                initialViewModel = new FunctionalScopeConfigurationWindowModel();
                initialViewModel.Init(this.DevianceContextEntityId);
                initialViewModel.IsLoading = true;
                initialViewModel.IsOpening = true;
            }

            ShowView(initialViewModel);

            return initialViewModel;
        }

        /// <summary>
        /// Background step that replaces the placeholder window's content with a fully built view
        /// model.
        /// </summary>
        internal void UpdateShownView(
            ViewModel contextViewModel,
            FunctionalScopeConfigurationWindowModel shownView,
            string ietfLanguageTag)
        {
            // Re-entrance guard: while an update for this shown view is running, further calls
            // return at once.
            if (shownView.IsUpdating)
            {
                return;
            }

            shownView.IsLoading = true;
            shownView.IsUpdating = true;

            // Step 01 - Query ViewModel

            var viewModelToProceed = this.QueryViewModelToProceed(contextViewModel);

            // Step 03 - Ensure updated view is displayed

            ViewService.AsyncDispatch(
                new Action(() =>
                {
                    // Dispatched so the pane's data context is changed through ViewService rather
                    // than directly on the background thread. The pane is found via the
                    // placeholder view model.
                    WpfViewService.PaneService.ChangeClosableContentControlDataContext(
                        WpfViewService.PaneService.GetPane(shownView),
                        viewModelToProceed);
                }),
                null);

            // Step 04 - Setup completet view

            this.SetupViewModelToProceed(viewModelToProceed, ietfLanguageTag);

            // Step 05 - Cleanup shown view and updated view

            shownView.IsUpdating = false;
            shownView.IsLoading = false;
            shownView.IsOpening = false;

            viewModelToProceed.IsLoading = false;
            // Resets dirty flags caused by setup, as in Execute, before deciding whether new
            // stereotypes require the view model to be marked dirty.
            viewModelToProceed.ResetIsDirtyRecursive();

            // Step 06 - Inform about changes if necessary

            if (this.InformAboutNewStereoTypesIfNecessary(viewModelToProceed))
            {
                viewModelToProceed.IsDirty = true;
            }
        }

        /// <summary>
        /// Marks the view model as loading and builds command views for its stereotype
        /// configurations, using the given language tag and false as the last argument.
        /// </summary>
        private void SetupViewModelToProceed(FunctionalScopeConfigurationWindowModel viewModel, string ietfLanguageTag)
        {
            viewModel.IsLoading = true;
            FunctionalScopeUtil.FindCommandsAndCreateViews(viewModel.StereotypeConfigurations, ietfLanguageTag, false);
        }

        /// <summary>
        /// Treats flattened configurations without an EntityId as new. They count as confirmed when
        /// there are none, or when every configuration is new. For example, 2 new out of 5 leaves
        /// them unconfirmed and returns true, so the caller sets IsDirty; 0 of 5 or 5 of 5 returns
        /// false.
        /// </summary>
        private bool InformAboutNewStereoTypesIfNecessary(FunctionalScopeConfigurationWindowModel viewModel)
        {
            var newConfigurations =
                FunctionalScopeUtil.FlattenStereoTypeViews(viewModel.StereotypeConfigurations)
                    .ToArray();

            var newConfigurationsWithoutEntity =
                newConfigurations.Where(config => config.EntityId == null)
                    .ToArray();

            viewModel.AreNewStereoTypesConfirmed = !newConfigurationsWithoutEntity.Any() ||
                                                   newConfigurationsWithoutEntity.Count() == newConfigurations.Count();

            // Replaces the NewStereoTypes list through a dispatch, so the list change is queued
            // separately from the return value computed below.
            ViewService.AsyncDispatch(
               new Action(() =>
               {
                   viewModel.ClearNewStereoTypes();
                   viewModel.AddItemsToNewStereoTypes(newConfigurationsWithoutEntity);
               }));

            return viewModel.AreNewStereoTypesConfirmed == false;
        }

        protected override void ShowView(FunctionalScopeConfigurationWindowModel viewModelToShow)
        {
            WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow, true, false, false);
        }

        #region IAsyncViewModelCommand

        /// <summary>
        /// Shows the initial view synchronously. If the view returned is not flagged IsOpening, the
        /// window already exists, so the command clears IsWorking and stops. Otherwise it starts
        /// the background update and attaches the cleanup continuation.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            this.IsWorking = true;

            // Step 01 - Create inital view in synchron mode

            var shownView = this.OpenInitialView(contextViewModel);
            if (!shownView.IsOpening)
            {
                // Initial view already open
                this.IsWorking = false;
                return;
            }

            // Step 02 - Create actual content in asynchron mode

            Task beginExecute = this.BeginUpdateShownView(contextViewModel, shownView);

            // Step 05 - Process Exception

            beginExecute.ContinueWith(this.CreateProcessExceptionTask(beginExecute, shownView));
        }

        /// <summary>
        /// Reads the current culture on the calling thread before starting the task, so the
        /// background update receives the language tag as a plain string.
        /// </summary>
        internal Task BeginUpdateShownView(
            ViewModel contextViewModel,
            FunctionalScopeConfigurationWindowModel shownView)
        {
            CultureInfo currentCulture = LocalizationService.GetCurrentCulture();
            return Task.Factory.StartNew(() => this.UpdateShownView(contextViewModel, shownView, currentCulture?.IetfLanguageTag) );
        }

        /// <summary>
        /// Builds the continuation for the update task. It adds each inner exception of a faulted
        /// task to ErrorProvider and then resets the shown view's updating, loading and opening
        /// flags and IsWorking. This keeps a failed update from leaving the window stuck in a
        /// loading state.
        /// </summary>
        internal Action<Task> CreateProcessExceptionTask(
            Task preceedingTask,
            FunctionalScopeConfigurationWindowModel shownView)
        {
            return (a) =>
            {
                if (preceedingTask.IsFaulted && preceedingTask.Exception != null)
                {
                    foreach (Exception exception in preceedingTask.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(exception);
                    }
                }


                shownView.IsUpdating = false;
                shownView.IsLoading = false;
                shownView.IsOpening = false;

                this.IsWorking = false;
            };
        }


        #endregion

        public override bool IsAdministrativeCommand
        {
            get
            {
                return true;
            }
        }
    }
}
