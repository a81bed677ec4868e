namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
    using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using System;
    using System.Collections.Generic;
    using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;

    /// <summary>
    ///     Contains all commands for EarnedValueTreeMapChartInstance.
    /// </summary>
    [GenericeCommandForEntityType(typeof (EarnedValueTreeMapChartInstance))]
    [CommandPosition(200)]
    [CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Delete)]
    public class EarnedValueTreeMapChartInstanceCommandsDeleteCommand : GenericDeleteViewCmd
    {
        /// <summary>
        ///     Executes the specific command on the specified view model.
        /// </summary>
        /// <param name="contextViewModel">The view model upon which to execute the command.</param>
        /// <param name="contextView">The view on which the command is being executed.</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// The delete texts use the shared chart-instance resource keys, not keys specific to the
        /// tree map.
        /// </summary>
        protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
        {
            return LocalizationService.Localize("ChartInstanceDeleteCommand_ConfirmCaption");
        }

        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            string name;
            // If the element name cannot be resolved, the context view model's own name fills the
            // placeholder.
            return contextViewModel.TryGetElementName(DevianceContextEntityId, out name)
                ? string.Format(LocalizationService.Localize("ChartInstanceDeleteCommand_ConfirmQuestion"), name)
                : string.Format(LocalizationService.Localize("ChartInstanceDeleteCommand_ConfirmQuestion"),
                    contextViewModel.TryGetName());
        }

        /// <summary>
        /// Deletion goes through the reference check, which reads names and references from
        /// DevianceContextEntityId.
        /// </summary>
        public override bool DeleteWithReferencesCheck => true;

        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName,
            out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            return contextViewModel.TryGetElementNameAndReferences(DevianceContextEntityId, out elementName,
                out referenceNameWithStereoType);
        }
    }

    /// <summary>
    ///     Contains all commands for EarnedValueTreeMapChartInstance.
    /// </summary>
    [GenericeCommandForEntityType(typeof (EarnedValueTreeMapChartInstance))]
    [CommandPosition(300)]
    public class EarnedValueTreeMapChartInstanceCommandsEditCommand : GenericUpdateViewWithDialogCmd<EarnedValueTreeMapChartInstanceDialogModel>
    {
        protected override bool GetExecuteAsync(ViewModel contextViewModel, EarnedValueTreeMapChartInstanceDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        ///     Executes the specific command on the specified view model.
        /// </summary>
        /// <param name="contextViewModel">The view model upon which to execute the command.</param>
        /// <param name="contextView">The view on which the command is being executed.</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }

    /// <summary>
    ///     Contains all commands for EarnedValueTreeMapChartInstance.
    /// </summary>
    [GenericeCommandForEntityType(typeof (EarnedValueTreeMapChartInstance))]
    [CommandPosition(400)]
    [IsSessionContextIndependent]
    [CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Read)]
    public class EarnedValueTreeMapChartInstanceCommandsGoToDefinitionCommand : GenericExecuteCmd
    {

        /// <summary>
        /// Same browser service and operation as the road map goto command.
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        protected override string OperationId => "QueryBrowserForGotoSemanticElement";

        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel> {contextViewModel};
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// The input view model is built from the same id that Execute navigates to.
        /// </summary>
        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
        {
            yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId);
        }

        /// <summary>
        ///     Executes the specific command on the specified view model.
        /// </summary>
        /// <param name="contextViewModel">The view model upon which to execute the command.</param>
        /// <param name="contextView">The view on which the command is being executed.</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId,
                GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
        }


        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
        {
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId,
                GetViewModelsToRefresh(contextViewModel), executeAsync);
        }
    }

    /// <summary>
    ///     Save dialog data to the database.
    /// </summary>
    [CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Create)]
    [CommandPosition(400)]
    public class EarnedValueTreeMapChartInstanceDialogSaveCommand :
        ViewModelCommand<EarnedValueTreeMapChartInstanceDialogModel>, IAsyncViewModelCommand
    {
        /// <summary>
        ///     Executes the specific command on the specified view model.
        /// </summary>
        /// <param name="contextViewModel">The view model upon which to execute the command.</param>
        /// <param name="contextView">The view on which the command is being executed.</param>
        public override void Execute(EarnedValueTreeMapChartInstanceDialogModel contextViewModel, object contextView)
        {
            // The dialog model is removed from the factory before the save, so a later lookup
            // builds a fresh instance instead of reusing this edited one.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);
            // A null EntityId means the dialog holds a new chart, so it is inserted; otherwise the
            // existing chart is updated.
            if (contextViewModel.EntityId == null)
            {
                ViewModelService.InsertViewModelAndQueryResult<EarnedValueTreeMapChartInstanceDialogModel>(contextViewModel);
            }
            else
            {
                ViewModelService.UpdateViewModel(contextViewModel, false);
            }

            // These steps run only when the save did not throw; after a failure the dialog stays
            // open and dirty.
            contextViewModel.IsDirty = false;
            IsWorking = false;
            ViewModelService.ViewService.CloseView(contextView);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            // IsWorking is set before the background task starts, so the command reports busy from
            // the moment it is invoked.
            IsWorking = true;
            // Execute runs on a thread-pool task, so its exceptions surface only through the
            // continuation below.
            var task = System.Threading.Tasks.Task.Factory.StartNew(()=> Execute((EarnedValueTreeMapChartInstanceDialogModel)contextViewModel,contextView));

            task.ContinueWith(a =>
            {
                // Each inner exception of the faulted task is reported on its own; IsWorking is
                // then cleared whether the save succeeded or failed.
                if (task.IsFaulted && task.Exception != null)
                {
                    foreach (var innerException in task.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(innerException);
                    }
                }
                IsWorking = false;
            });
        }
    }

    /// <summary>
    ///     Saves dialog data to the database and opens up a new dialog.
    /// </summary>
    [CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Create)]
    [CommandPosition(500)]
    public class EarnedValueTreeMapChartInstanceDialogSaveAndNewCommand :
        ViewModelCommand<EarnedValueTreeMapChartInstanceDialogModel>, IAsyncViewModelCommand
    {
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
        private const string OperationId = "InsertAndInitViewData";

        /// <summary>
        ///     Executes the specific command on the specified view model.
        /// </summary>
        /// <param name="contextViewModel">The view model upon which to execute the command.</param>
        /// <param name="contextView">The view on which the command is being executed.</param>
        public override void Execute(EarnedValueTreeMapChartInstanceDialogModel contextViewModel, object contextView)
        {
            // The operation inserts the current data and returns freshly initialised data for the
            // next entry; the cast yields null if another type comes back.
            var viewModel =
                ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel) as
                    EarnedValueTreeMapChartInstanceDialogModel;
            // Static fields are carried over to the new model before the window switches to it, so
            // the next entry starts with them filled in.
            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, viewModel);
            WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, viewModel);
            WpfViewService.PaneService.FocusFirstElement(viewModel);
            // The old model is removed from the factory only after the window's data context has
            // been switched to the new one.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            // As in the save command, the work runs on a task and faults are reported from the
            // continuation, which always clears IsWorking.
            var task = System.Threading.Tasks.Task.Factory.StartNew(() => Execute((EarnedValueTreeMapChartInstanceDialogModel)contextViewModel, contextView));

            task.ContinueWith(a =>
            {
                if (task.IsFaulted && task.Exception != null)
                {
                    foreach (var innerException in task.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(innerException);
                    }
                }
                IsWorking = false;
            });
        }
    }
}
