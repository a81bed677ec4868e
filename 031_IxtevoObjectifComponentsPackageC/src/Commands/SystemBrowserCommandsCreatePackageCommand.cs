/*
 * Adds a create-package command to system views in the system browser, at position 200. The base
 * create command receives "Packages" and SystemPackageViewModel, and Execute builds an empty
 * package dialog from the system view model and shows it without setting the organization flag.
 * Before that, the redirection override lets the system view model decide from its EntityId and
 * the modifier keys whether creating a "Package" should go to a different command, as the pattern
 * variant also does.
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
    /// Command <see cref="SystemBrowserCommandsCreatePackageCommand"/>, which creates a new <see cref="IPackage"/> in the context of a <see cref="ISystem"/>.
    /// </summary>
    [CommandContext("Ixtevo.Objectif.Components.SystemBrowserComponent.SystemBrowserViewModels.SystemViewModel")]
    [CommandPosition(200)]
    public class SystemBrowserCommandsCreatePackageCommand : CreateViewWithDialogCmd<ViewModel, PackageDialogModel, SystemPackageViewModel>
    {
        /// <summary>
        /// Constructor for <see cref="SystemBrowserCommandsCreatePackageCommand"/>.
        /// </summary>
        public SystemBrowserCommandsCreatePackageCommand() : base("Packages")
        {
        }

        /// <inheritdoc cref="IProceedCommandCreateViewWithDialog{TContextViewModel}.IsViewModelCommandRedirected"/>
        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            // The system view model is asked, for its own EntityId and the element kind "Package",
            // whether the modifier keys redirect creation to another command, which is returned
            // through redirectionCommand.
            return contextViewModel.IsCreateViewModelCommandRedirected(contextViewModel.EntityId, "Package", areModifierKeysPressed, out redirectionCommand);
        }

        ///<inheritdoc cref="CreateViewWithDialogCmd{TContextViewModel,TInputViewModel}.GetExecuteAsync"/> 
        protected override bool GetExecuteAsync(ViewModel contextViewModel, PackageDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// Executes the command <see cref="SystemBrowserCommandsCreatePackageCommand"/>.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The dialog is initialised with the system view model as its context at
            // DialogModelQueryDepth, using the two-argument overload.
            PackageDialogModel dialogViewModel = ViewModelService.InitViewModel<PackageDialogModel>(contextViewModel, DialogModelQueryDepth);

            // Whether the user confirms or cancels is not checked here; the dialog's save commands
            // do the persisting.
            ViewModelService.ViewService.ShowDialog(dialogViewModel, contextView);
        }
    }
}
