/*
 * Creates a project resource workload chart instance for a package through a dialog. Execute
 * initializes the dialog model for DevianceContextEntityId at DialogModelQueryDepth and shows it
 * as a modal dialog over the context view. The dialog result is not used here, and the
 * GetExecuteAsync override just defers to the base.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
    [RiaFramework.RiaViewModel.Commands.CommandCreatingTypes("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectResourceWorkloadChartInstance")]
    public class PackageCommandsCreateProjectResourceWorkloadChartInstanceCommand : GenericCreateViewWithDialogCmd<ProjectResourceWorkloadChartInstanceDialogModel>
    {
        protected override bool GetExecuteAsync(ViewModel contextViewModel, ProjectResourceWorkloadChartInstanceDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            ProjectResourceWorkloadChartInstanceDialogModel dlg = ViewModelService.InitViewModel<ProjectResourceWorkloadChartInstanceDialogModel>(this.DevianceContextEntityId, this.DialogModelQueryDepth);

            ViewModelService.ViewService.ShowDialog(dlg, contextView);
        }
    }
}
