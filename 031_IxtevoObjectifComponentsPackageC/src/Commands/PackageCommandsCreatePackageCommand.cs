/*
 * Command offered on package entities that creates a new package through a dialog, relying on the
 * generic create-with-dialog base for the dialog and insert flow. Its overrides do three things:
 * route the create through DefaultCommandExtension's redirection check under the name "Package",
 * tell the dialog whether the context is an organization, and gate availability on create access.
 * The dialog-result handling and the actual insert stay in the base class, which this class calls
 * into.
 */
namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewModel;
	using Ixtevo.RiaFramework.RiaViewModel.Commands;

	/// <summary>
	/// The attributes tie the command to IPackage entities and declare IPackage as the type it
	/// creates.
	/// </summary>
	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(200)]
	[Ixtevo.RiaFramework.RiaViewModel.Commands.GenericeCommandForEntityTypeAttribute("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandCreatingTypesAttribute("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
	public class PackageCommandsCreatePackageCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.GenericCreateViewWithDialogCmd<PackageDialogModel>, Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands.IGenericConfigurableCommand
	{
		public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
		{
			// Passes the "Package" name and the modifier-key state to the shared redirection
			// check, which decides whether another command replaces this one.
			return DefaultCommandExtension.IsCreateViewModelCommandRedirected(contextViewModel, this.DevianceContextEntityId,
				"Package", areModifierKeysPressed, out redirectionCommand);
		}

		protected override bool GetExecuteAsync(ViewModel contextViewModel, PackageDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		public override PackageDialogModel InitDialog(ViewModel contextViewModel)
		{
			PackageDialogModel dialogModel = base.InitDialog(contextViewModel);
			// Set after the base has built the dialog, so the flag is true only when the
			// DevianceContextEntityId context kind is Organization.
			dialogModel.IsContextOrganization = this.DevianceContextEntityId.ContextKind == ContextKind.Organization;
			return dialogModel;
		}

		public override bool CanExecute(ViewModel contextViewModel)
		{
			// The checks run left to right and stop at the first false, so a null context returns
			// false before EntityId is read.
			return base.CanExecute(contextViewModel) && contextViewModel != null && contextViewModel.EntityId.HasCreateAccessKind()
				&& ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage", null);
		}

		/// <summary>
		/// Makes the command also available from the references control.
		/// </summary>
		public override bool IsAvailableOnReferencesControl { get { return true; } }
	}
}
