/*
 * Adds a create-package command to pattern views. The base create command receives
 * "AdditionalChildren" and SystemPackageViewModel as the view model type, and Execute builds an
 * empty package dialog from the pattern view model and shows it. Unlike the organization browser
 * variant, the organization flag comes from the pattern's own context kind, so a pattern in an
 * organization context still opens an organization-context dialog. Redirection asks the pattern
 * view model whether creating a "Package" should go to another command.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using EntityId = Ixtevo.RiaFramework.RiaViewData.EntityId;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    /// <summary>
    /// Command <see cref="PatternPackageCommandsCreatePackageCommand"/>, which creates a new <see cref="IPackage"/> in the context of a <see cref="IPattern"/>.
    /// </summary>
    [CommandContext("Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel")]
    [CommandPosition(100)]
    public class PatternPackageCommandsCreatePackageCommand : CreateViewWithDialogCmd<ViewModel, PackageDialogModel, SystemPackageViewModel>
    {
        /// <summary>
        /// Constructor for <see cref="PatternPackageCommandsCreatePackageCommand"/>.
        /// </summary>
        public PatternPackageCommandsCreatePackageCommand() : base("AdditionalChildren")
        {
        }

        /// <inheritdoc cref="IProceedCommandCreateViewWithDialog{TContextViewModel}.IsViewModelCommandRedirected"/>
        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            // The pattern view model decides, given its own EntityId, the element kind "Package"
            // and the modifier keys, whether another create command should run; if so, that
            // command comes back through redirectionCommand.
            return contextViewModel.IsCreateViewModelCommandRedirected(contextViewModel.EntityId, "Package", areModifierKeysPressed, out redirectionCommand);
        }

        ///<inheritdoc cref="CreateViewWithDialogCmd{TContextViewModel,TInputViewModel}.GetExecuteAsync"/> 
        protected override bool GetExecuteAsync(ViewModel contextViewModel, PackageDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// Executes the command <see cref="PatternPackageCommandsCreatePackageCommand"/>.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The new dialog takes the pattern view model as its context, with an explicit null
            // third argument.
            PackageDialogModel dialogViewModel = ViewModelService.InitViewModel<PackageDialogModel>(contextViewModel, DialogModelQueryDepth, null);
            // Example: a pattern whose EntityId.ContextKind is Organization sets the flag to true,
            // and any other context kind sets it to false.
            dialogViewModel.IsContextOrganization = contextViewModel.EntityId.ContextKind == ContextKind.Organization;

            // The dialog result is not checked; saving is handled by the dialog's own save
            // commands.
            ViewModelService.ViewService.ShowDialog(dialogViewModel, contextView);
        }
    }
}
