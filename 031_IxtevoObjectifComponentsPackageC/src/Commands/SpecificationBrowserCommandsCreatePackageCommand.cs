/*
 * Adds a create-package command to specification views in the specification browser, at position
 * 200. The base create command receives "Packages" and SystemPackageViewModel, and Execute builds
 * an empty package dialog from the specification view model and shows it. The organization flag is
 * not set here, unlike the organization and pattern variants, so the dialog keeps whatever value
 * InitViewModel gives it.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using EntityId = Ixtevo.RiaFramework.RiaViewData.EntityId;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    /// <summary>
    /// Command <see cref="SpecificationBrowserCommandsCreatePackageCommand"/>, which creates a new <see cref="IPackage"/> in the context of a <see cref="ISpecification"/>.
    /// </summary>
    [CommandContext("Ixtevo.Objectif.Components.SpecificationBrowserComponent.SpecificationBrowserViewModels.SpecificationViewModel")]
    [CommandPosition(200)]
    public class SpecificationBrowserCommandsCreatePackageCommand : CreateViewWithDialogCmd<ViewModel, PackageDialogModel, SystemPackageViewModel>
    {
        /// <summary>
        /// Constructor for <see cref="SpecificationBrowserCommandsCreatePackageCommand"/>.
        /// </summary>
        public SpecificationBrowserCommandsCreatePackageCommand() : base("Packages")
        {
        }

        ///<inheritdoc cref="CreateViewWithDialogCmd{TContextViewModel,TInputViewModel}.GetExecuteAsync"/> 
        protected override bool GetExecuteAsync(ViewModel contextViewModel, PackageDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// Executes the command <see cref="SpecificationBrowserCommandsCreatePackageCommand"/>.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The two-argument InitViewModel overload is used, with the specification view model
            // as the context and DialogModelQueryDepth as the depth.
            PackageDialogModel dialogViewModel = ViewModelService.InitViewModel<PackageDialogModel>(contextViewModel, DialogModelQueryDepth);

            // The dialog result is ignored; confirming or cancelling is handled by the dialog's
            // own commands.
            ViewModelService.ViewService.ShowDialog(dialogViewModel, contextView);
        }
    }
}
