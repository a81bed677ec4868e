/*
 * Adds a command to system package view models that opens the dialog for creating a new element
 * group. The base is constructed with "AdditionalChildren". Execute initializes the dialog model
 * with the package as context at DialogModelQueryDepth and shows it over the calling view.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.SystemPackageViewModel")]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup")]
    [CommandPosition(100)]
    public class SystemPackageCommandExtensionCreateElementGroupCommand : CreateViewWithDialogCmd<ViewModel, ElementGroupDialogModel, ElementGroupViewModel>
    {
        public SystemPackageCommandExtensionCreateElementGroupCommand() : base("AdditionalChildren")
        {
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The dialog model is initialized with the system package view model as its context.
            ElementGroupDialogModel dialogModel = ViewModelService.InitViewModel<ElementGroupDialogModel>(contextViewModel, DialogModelQueryDepth);
            ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel, ElementGroupDialogModel inputViewModel)
        {
            // Only forwards to the base implementation.
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }
    }
}
