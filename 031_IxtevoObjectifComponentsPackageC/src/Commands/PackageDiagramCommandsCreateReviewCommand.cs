using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
	#region PackageDiagramCommandsCreateReviewCommand

	/// <summary>
	/// Command to create a new instance of the ReviewViewModel and open a ReviewDialogModel.
	/// </summary>
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")]
	[CommandPosition(1100)]
	[CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.Review")]
	public class PackageDiagramCommandsCreateReviewCommand : GenericCreateViewWithDialogCmd<ReviewDialogModel>
	{
		/// <summary>
		/// Check if the command is clear to go
		/// <param name="contextViewModel">PackageDiagram</param>
		/// <param name="inputViewModel">ReviewDialogModel</param>
		/// </summary>
		protected override bool GetExecuteAsync(ViewModel contextViewModel, ReviewDialogModel inputViewModel)
		{
			// No extra checks beyond the base class; override kept as the place to add
			// review-specific conditions.
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		/// <summary>
		/// Base template implementation of the execute for command that should open a dialog for create.
		/// It will initiate the dialog and set properties specific for this particular dialogViewModel
		/// <param name="contextViewModel">PackageDiagram</param>
		/// </summary>
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			// The dialog setup is entirely inherited; the entity type for which the command is
			// offered and the created type come from the class attributes.
			base.Execute(contextViewModel, contextView);
		}
	}
	#endregion PackageDiagramCommandsCreateReviewCommand
}
