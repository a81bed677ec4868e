/*
 * Creates a package diagram through a dialog and can then open the new diagram's window. Execute
 * handles the whole flow itself rather than calling the base: it builds the dialog, shows it,
 * inserts the result on acceptance, then asks CanProceed whether to open the window and
 * ShowViewToProceed to place it. A cancelled dialog goes to OnCancelDialog instead.
 */
namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewModel;
	using Ixtevo.RiaFramework.RiaViewModel.Commands;

	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(300)]
	[Ixtevo.RiaFramework.RiaViewModel.Commands.GenericeCommandForEntityTypeAttribute("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandCreatingTypesAttribute("Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")]
	public class PackageCommandsCreatePackageDiagramCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.GenericCreateViewWithDialogAndProceedCmd<PackageDiagramDialogModel, PackageDiagramWindowModel>, Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands.IGenericConfigurableCommand
	{
		public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
		{
			// Same redirection check as other create commands, keyed by "PackageDiagram".
			return DefaultCommandExtension.IsCreateViewModelCommandRedirected(contextViewModel, this.DevianceContextEntityId,
				"PackageDiagram", areModifierKeysPressed, out redirectionCommand);
		}

		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			PackageDiagramDialogModel dialogModel = InitDialog(contextViewModel);
			// A null dialog from InitDialog ends the command with nothing shown and no cancel
			// handling.
			if (dialogModel == null)
			{
				return;
			}
			if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
			{
				bool isMasterView = false;
				// The accepted dialog leaves the factory before the insert, on both insert paths.
				ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
				PackageDiagramViewModel result = null;
				// Under a SystemPackageViewModel the diagram goes into the context's
				// "PackageDiagrams" collection, as a non-master view; any other context inserts it
				// from the dialog alone.
				if (contextViewModel is SystemPackageViewModel)
				{
					result = Ixtevo.RiaFramework.RiaViewModel.ViewModelService.InsertViewModelAndQueryResult<PackageDiagramViewModel>(contextViewModel, dialogModel, "PackageDiagrams", 0, isMasterView, null);
				}
				else
				{
					result = Ixtevo.RiaFramework.RiaViewModel.ViewModelService.InsertViewModelAndQueryResult<PackageDiagramViewModel>(dialogModel, 0);
				}
				// A null insert result skips the window even when the user asked to open the
				// diagram.
				if (result != null && CanProceed(contextViewModel, dialogModel))
				{
					// The window model is queried from the inserted diagram at depth 1 and opened
					// only when it is not null.
					PackageDiagramWindowModel windowModel = Ixtevo.RiaFramework.RiaViewModel.ViewModelService.QueryViewModel<PackageDiagramWindowModel>(result, 1);
					ShowViewToProceed(windowModel);
				}
			}
			else
			{
				OnCancelDialog(dialogModel);
			}
		}

		protected override void ShowViewToProceed(PackageDiagramWindowModel viewModelToProceed)
		{
			if (viewModelToProceed != null)
			{
				Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToProceed);
			}
		}

		public override bool CanProceed(ViewModel contextViewModel, PackageDiagramDialogModel dialogModel)
		{
			// Only the dialog's OpenDiagram choice decides; the context is not consulted.
			return dialogModel.OpenDiagram;
		}
	}
}
