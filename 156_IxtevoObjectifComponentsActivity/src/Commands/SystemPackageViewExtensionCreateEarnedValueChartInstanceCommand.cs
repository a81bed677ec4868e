/*
 * Creates an earned value chart instance under a system package view model by initializing a
 * dialog model from the package and showing it.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.SystemPackageViewModel")]
    [CommandPosition(100)]
    public class SystemPackageViewExtensionCreateEarnedValueChartInstanceCommand
        : CreateViewWithDialogCmd<ViewModel, EarnedValueChartInstanceDialogModel, EarnedValueChartInstanceViewModel>
    {
        /// <summary>
        /// New instances go into the package's AdditionalChildren collection.
        /// </summary>
        public SystemPackageViewExtensionCreateEarnedValueChartInstanceCommand() : base("AdditionalChildren")
        {
        }
        protected override bool GetExecuteAsync(ViewModel contextViewModel, EarnedValueChartInstanceDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }
        /// <summary>
        /// The dialog model is initialized against the package to DialogModelQueryDepth; the
        /// ShowDialog result is not used here.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            //Query a new EarnedValueChartInstanceDialogModel and show it as a dialog
            var dialogModel = ViewModelService.InitViewModel<EarnedValueChartInstanceDialogModel>(contextViewModel, DialogModelQueryDepth);

            ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
        }
    }
}
