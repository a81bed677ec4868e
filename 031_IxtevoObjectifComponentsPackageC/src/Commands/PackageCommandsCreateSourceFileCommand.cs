/*
 * Creates a source file from a package context with the generic create-with-dialog base, which
 * does all the work.
 */
namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewModel;
	using Ixtevo.RiaFramework.RiaViewModel.Commands;

	/// <summary>
	/// Declares SourceFile as the created type, for IPackage entities.
	/// </summary>
	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(400)]
	[Ixtevo.RiaFramework.RiaViewModel.Commands.GenericeCommandForEntityTypeAttribute("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandCreatingTypesAttribute("Ixtevo.Objectif.Components.EntityComponent.Entities.SourceFile")]
	public class PackageCommandsCreateSourceFileCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.GenericCreateViewWithDialogCmd<SourceFileDialogModel>
	{
		/// <summary>
		/// Both overrides only call the base, so the dialog and async behaviour are the base
		/// class's.
		/// </summary>
		protected override bool GetExecuteAsync(ViewModel contextViewModel, SourceFileDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
	}
}
