/*
 * In the context of an OrgPackageViewModel, offers creation of a CustomizedViewType through a
 * dialog. Execute initializes a CustomizedViewTypeDialogModel from the context view model at
 * DialogModelQueryDepth and shows it as a dialog.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.OrgPackageViewModel")]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType")]
    [CommandPosition(100)]
    public class OrgPackageViewExtensionCreateCustomizedViewTypeCommand : CreateViewWithDialogCmd<
    ViewModel, CustomizedViewTypeDialogModel, CustomizedViewTypeViewModel>
    {
        /// <summary>
        /// AdditionalChildren matches the collection into which the save command inserts the new
        /// CustomizedViewTypeViewModel.
        /// </summary>
        public OrgPackageViewExtensionCreateCustomizedViewTypeCommand()
            : base("AdditionalChildren")
        {
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel, CustomizedViewTypeDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Execute only initializes and shows the dialog model; the insert is done by the
            // dialog's save command.
            CustomizedViewTypeDialogModel dialogViewModel = ViewModelService.InitViewModel<CustomizedViewTypeDialogModel>(contextViewModel, DialogModelQueryDepth);
            ViewModelService.ViewService.ShowDialog(dialogViewModel, contextView);
        }
    }
}
