/*
 * Adds a create command to package entities that opens a dialog for a new burnup chart instance.
 * Execute builds the dialog view model from the command's context entity id and dialog query
 * depth, then shows it over the calling view. The base command decides whether execution runs
 * asynchronously.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(400)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.BurnupChartInstance")]
    public class PackageCommandsCreateBurnupChartInstanceCommand : GenericCreateViewWithDialogCmd<BurnupChartInstanceDialogModel>
    {
        protected override bool GetExecuteAsync(ViewModel contextViewModel, BurnupChartInstanceDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The dialog model is loaded from DevianceContextEntityId, not from the passed view
            // model, so contextViewModel is not read on this path.
            BurnupChartInstanceDialogModel dialogViewModel = ViewModelService.InitViewModel<BurnupChartInstanceDialogModel>(DevianceContextEntityId, DialogModelQueryDepth);
            ViewModelService.ViewService.ShowDialog(dialogViewModel, contextView);
        }
    }
}
