using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
	#region PackageCommandsCreateMultiReviewCommand

	/// <summary>
	/// Command to create a new instance of the MultiReviewViewModel and open a MultiReviewDialogModel.
	/// </summary>
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
	[CommandPosition(1600)]
	[CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.MultiReview")]
	public class PackageCommandsCreateMultiReviewCommand : GenericCreateViewWithDialogCmd<MultiReviewDialogModel>
	{
		/// <summary>
		/// Check if the command is clear to go
		/// <param name="contextViewModel">Package</param>
		/// <param name="inputViewModel">MultiReviewDialogModel</param>
		/// </summary>
		protected override bool GetExecuteAsync(ViewModel contextViewModel, MultiReviewDialogModel inputViewModel)
		{
			// No extra checks beyond the base class; override kept as the place to add
			// multi-review-specific conditions.
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		/// <summary>
		/// Base template implementation of the execute for command that should open a dialog for create.
		/// It will initiate the dialog and set properties specific for this particular dialogViewModel
		/// <param name="contextViewModel">Package</param>
		/// </summary>
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			// The dialog setup is entirely inherited; this command is offered for IPackage
			// entities and creates MultiReview, as declared in the attributes.
			base.Execute(contextViewModel, contextView);
		}
	}
	#endregion PackageCommandsCreateMultiReviewCommand
}
