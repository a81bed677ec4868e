/*
 * Offers package creation in the process browser context. Its Execute bypasses the base flow: it
 * builds a PackageDialogModel from the context and shows it.
 */
namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
	using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
	using Ixtevo.RiaFramework.RiaViewModel;
	using Ixtevo.RiaFramework.RiaViewModel.Commands;

	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandContextAttribute("Ixtevo.Objectif.Components.ProcessBrowserComponent.ProcessBrowserViewModels.ProcessViewModel")]
	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(200)]
	public class ProcessBrowserCommandsCreatePackageCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.CreateViewWithDialogCmd<Ixtevo.RiaFramework.RiaViewModel.ViewModel, PackageDialogModel, SystemPackageViewModel>
	{
		/// <summary>
		/// The base receives "Packages" as its collection name, the same as the other browser
		/// create-package commands.
		/// </summary>
		public ProcessBrowserCommandsCreatePackageCommand() : base("Packages")
		{
		}

		protected override bool GetExecuteAsync(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, PackageDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		public override void Execute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
		{
			// The dialog is initialised from the context at the base's DialogModelQueryDepth.
			PackageDialogModel viewModel = Ixtevo.RiaFramework.RiaViewModel.ViewModelService.InitViewModel<PackageDialogModel>(contextViewModel, DialogModelQueryDepth, null);
			// The ShowDialog result is ignored here; no insert or cancel handling follows in this
			// override.
			Ixtevo.RiaFramework.RiaViewModel.ViewModelService.ViewService.ShowDialog(viewModel, contextView);
		}
	}
}
