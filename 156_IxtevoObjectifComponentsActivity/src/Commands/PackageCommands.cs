namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    ///     Contains all commands for IPackage.
    /// </summary>
    [GenericeCommandForEntityType(typeof (IPackage))]
    [CommandCreatingTypes(typeof (ProjectRoadMapChartInstance))]
    [CommandPosition(700)]
    public class PackageCommandsCreateProjectRoadMapChartInstanceCommand :
        GenericCreateViewWithDialogCmd<ProjectRoadMapChartInstanceDialogModel>
    {
        protected override bool GetExecuteAsync(ViewModel contextViewModel,
            ProjectRoadMapChartInstanceDialogModel inputViewModel)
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
            // Create in a package: the dialog is initialised with the package's EntityId, not
            // DevianceContextEntityId, so the new chart is placed under the package the menu was
            // opened on.
            var viewModel = ViewModelService.InitViewModel<ProjectRoadMapChartInstanceDialogModel>(
                contextViewModel.EntityId, DialogModelQueryDepth);
            // The dialog is shown directly here; saving is left to the dialog's own save commands.
            ViewModelService.ViewService.ShowDialog(viewModel, contextView);
        }
    }

    /// <summary>
    ///     Contains all commands for IPackage.
    /// </summary>
    [GenericeCommandForEntityType(typeof (IPackage))]
    [CommandCreatingTypes(typeof (EarnedValueTreeMapChartInstance))]
    [CommandPosition(800)]
    public class PackageCommandsCreateEarnedValueTreeMapChartInstanceCommand :
        GenericCreateViewWithDialogCmd<EarnedValueTreeMapChartInstanceDialogModel>
    {
        protected override bool GetExecuteAsync(ViewModel contextViewModel,
            EarnedValueTreeMapChartInstanceDialogModel inputViewModel)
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
        ///     Indicates whether the command is visible.
        /// </summary>
        /// <param name="contextViewModel">The view model to evaluate visibility for.</param>
        /// <returns>
        ///     <value><c>True</c> if command is visible; otherwise, <c>False</c>.</value>
        /// </returns>
        public override bool IsVisible(ViewModel contextViewModel)
        {
            // Visible only when an active organisation exists or the current context is a
            // portfolio; otherwise the menu hides the entry.
            return WorkspaceService.GetActiveOrganization() != null || WorkspaceService.CurrentContextIsPortfolio();
        }
    }
}
