namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using System.Collections.Generic;
    using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;
    using RiaServiceInterface = Ixtevo.RiaFramework.RiaServiceInterface;

    /// <summary>
    ///     Contains all commands for ProjectRoadMapChartInstance.
    /// </summary>
    [GenericeCommandForEntityType(typeof (ProjectRoadMapChartInstance))]
    [CommandPosition(200)]
    [CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Read)]
    public class ProjectRoadMapChartInstanceCommandsGotoDefinitionCommand : GenericExecuteCmd
    {

        /// <summary>
        /// Names the server-side service that resolves the element's definition; it is passed
        /// together with OperationId to both Execute overloads, so the two must name a matching
        /// service and operation.
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        protected override string OperationId => "QueryBrowserForGotoSemanticElement";

        /// <summary>
        /// Only the view model the command was invoked on is refreshed after navigation; other open
        /// views are left as they are.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel> {contextViewModel};
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        ///     Executes the specific command on the specified view model.
        /// </summary>
        /// <param name="contextViewModel">The view model upon which to execute the command.</param>
        /// <param name="contextView">The view on which the command is being executed.</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // DevianceContextEntityId, not contextViewModel.EntityId, identifies the element to
            // locate, so the command acts on the chart instance even when it is invoked from a
            // view that shows another entity.
            GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId,
                GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
        }

        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
        {
            // The input view model is built from the same id that Execute navigates to, so what
            // the command reports as input matches what it acts on.
            yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId);
        }



        /// <summary>
        /// This overload returns the browser view model instead of navigating, and the caller
        /// chooses async execution instead of GetExecuteAsync.
        /// </summary>
        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
        {
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId,
                GetViewModelsToRefresh(contextViewModel), executeAsync);
        }
    }

    /// <summary>
    ///     Contains all commands for ProjectRoadMapChartInstance.
    /// </summary>
    [GenericeCommandForEntityType(typeof (ProjectRoadMapChartInstance))]
    [CommandPosition(300)]
    public class ProjectRoadMapChartInstanceCommandsDeleteCommand : GenericDeleteViewCmd
    {
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        ///     Determines whether the command can be executed on the specified view model.
        /// </summary>
        /// <param name="contextViewModel">The view model being checked.</param>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
        {
            return LocalizationService.Localize("ProjectRoadMapDeleteCommand_ConfirmCaption");
        }

        /// <summary>
        /// If the element name cannot be resolved from DevianceContextEntityId, the question falls
        /// back to the context view model's own name, so the prompt always has something in its
        /// placeholder.
        /// </summary>
        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            string name;
            return contextViewModel.TryGetElementName(DevianceContextEntityId, out name)
                ? string.Format(LocalizationService.Localize("ProjectRoadMapDeleteCommand_ConfirmQuestion"), name)
                : string.Format(LocalizationService.Localize("ProjectRoadMapDeleteCommand_ConfirmQuestion"),
                    contextViewModel.TryGetName());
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

        /// <summary>
        /// Turning this on makes the base delete path call TryGetElementNameAndReferences before
        /// deleting, so the user sees what still refers to the chart.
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
    ///     Contains all commands for ProjectRoadMapChartInstance.
    /// </summary>
    [GenericeCommandForEntityType(typeof (ProjectRoadMapChartInstance))]
    [CommandPosition(400)]
    [CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Write)]
    public class ProjectRoadMapChartInstanceCommandsEditCommand : GenericUpdateViewWithDialogCmd<ProjectRoadMapChartInstanceDialogModel>
    {
        protected override bool GetExecuteAsync(ViewModel contextViewModel, ProjectRoadMapChartInstanceDialogModel inputViewModel)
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

        /// <summary>
        /// The base setup runs first so HasWriteAccessKind is set before it is read.
        /// </summary>
        protected override void SetupDialog(ViewModel contextViewModel, ProjectRoadMapChartInstanceDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);

            // Without write access the dialog still opens for viewing, but read-only, so edits
            // cannot be submitted.
            if (!dialogModel.HasWriteAccessKind)
            {
                dialogModel.IsReadOnly = true;
            }
        }
    }

    /// <summary>
    ///     Contains all commands for ProjectRoadMapChartInstance.
    /// </summary>
    [GenericeCommandForEntityType(typeof (ProjectRoadMapChartInstance))]
    [CommandPosition(500)]
    [CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Write)]
    public class ProjectRoadMapChartInstanceCommandsCreateLinkFileCommand : GenericViewModelCommand
    {
        /// <summary>
        ///     Executes the specific command on the specified view model.
        /// </summary>
        /// <param name="contextViewModel">The view model upon which to execute the command.</param>
        /// <param name="contextView">The view on which the command is being executed.</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Null is passed as the last argument; only the context view model and the chart
            // instance id drive the link file.
            LinkCreatorService.TrySaveArtefactAsLinkFile(contextViewModel, DevianceContextEntityId, null);
        }
    }

    /// <summary>
    ///     Contains all commands for ProjectRoadMapChartInstance.
    /// </summary>
    [GenericeCommandForEntityType(typeof (ProjectRoadMapChartInstance))]
    [DefaultCommand]
    [CommandPosition(600)]
    [CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Write)]
    public class ProjectRoadMapChartInstanceCommandsShowCommand : GenericProceedToNextViewCmd<ProjectRoadMapViewModel>
    {
        /// <summary>
        /// The cast uses "as", so an operation result of another type becomes null; ShowView then
        /// skips opening a pane.
        /// </summary>
        public override ProjectRoadMapViewModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            return ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel,
                DevianceContextEntityId) as ProjectRoadMapViewModel;
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The cursor override covers the whole query and show; the finally block resets it
            // even when the query or the pane throws.
            ViewModelService.CursorService.StronglyOverrideCursor();
            try
            {
                base.Execute(contextViewModel, contextView);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        protected override void ShowView(ProjectRoadMapViewModel viewModelToShow)
        {
            // A date error is reported as a functional error but does not stop the view from
            // opening; the road map is still shown.
            if (viewModelToShow?.InvalidDateNowExceedsMaxDateError != null)
            {
                OutputProvider.Instance.AddMessage(RiaServiceInterface.MessageType.Error,
                    LocalizationService.Localize(viewModelToShow.InvalidDateNowExceedsMaxDateError));
            }

            if (viewModelToShow != null)
            {
                WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow);
            }
        }

        /// <summary>
        /// These properties are not overrides, unlike in the goto-definition command; only
        /// QueryViewModelToProceed in this class reads them.
        /// </summary>
        protected string ModelServiceId => "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.RoadMapQueryService";

        protected string OperationId => "QueryProjectRoadMap";
    }
}
